/*
 * Defines the combat input actions as an InControl PlayerActionSet. The constructor creates each
 * action, named by an InputButton value's ToString and given a second argument from GlobalStrings.
 * It also pairs the directional actions into the two-axis Move and Orbit actions.
 * CreateWithDefaultBindings builds such a set and attaches keyboard, mouse and gamepad defaults
 * plus listen options. InitDevRun creates the same actions without the GlobalStrings argument, and
 * the constructor does not call it.
 */
using InControl;

public class CombatActionSet : PlayerActionSet
{
    public PlayerAction Up;
    public PlayerAction Down;
    public PlayerAction Left;
    public PlayerAction Right;

    /// <summary>
    /// Composite of Left, Right, Down and Up, so it can only be created after those four actions
    /// exist.
    /// </summary>
    public PlayerTwoAxisAction Move;

    /* Camera */
    public PlayerTwoAxisAction Orbit;

    public PlayerAction OrbitUp;
    public PlayerAction OrbitDown;
    public PlayerAction OrbitLeft;
    public PlayerAction OrbitRight;

    // Note that if a action is added, please update InputGenericLists.cs and PatchAfterSaveDefinitionGenerator.cs
    public PlayerAction Attack;

    public PlayerAction Stun;
    public PlayerAction Weapon;
    public PlayerAction Artifact;
    public PlayerAction Counter;
    public PlayerAction Dodge;
    public PlayerAction Run;
    public PlayerAction ProneFinisher;
    public PlayerAction Companion;


    /// <summary>
    /// Calls Init, so every action field is assigned before any caller can add bindings.
    /// GlobalStrings.Instance is read here, so it must be usable whenever a set is constructed.
    /// </summary>
    public CombatActionSet() : base()
    {
        Init();
    }

    /// <summary>
    /// Creates the same actions and composites as Init, passing only the name argument.
    /// </summary>
    void InitDevRun()
    {
        Attack = CreatePlayerAction(InputButton.Attack.ToString());
        Stun = CreatePlayerAction(InputButton.Stun.ToString());
        Weapon = CreatePlayerAction(InputButton.Weapon.ToString());
        Artifact = CreatePlayerAction(InputButton.Artifact.ToString());
        Companion = CreatePlayerAction(InputButton.Companion.ToString());
        Counter = CreatePlayerAction(InputButton.Counter.ToString());
        Dodge = CreatePlayerAction(InputButton.Dodge.ToString());
        // The field is ProneFinisher, but its action name is the string of InputButton.Prone.
        ProneFinisher = CreatePlayerAction(InputButton.Prone.ToString());

        Up = CreatePlayerAction(InputButton.Up.ToString());
        Down = CreatePlayerAction(InputButton.Down.ToString());
        Left = CreatePlayerAction(InputButton.Left.ToString());
        Right = CreatePlayerAction(InputButton.Right.ToString());
        // InControl takes the arguments as negative X, positive X, negative Y, positive Y. Left
        // and Right therefore drive the horizontal axis, and Down and Up the vertical one.
        Move = CreateTwoAxisPlayerAction(Left, Right, Down, Up);

        // Run's action name comes from InputButton.KBMRun, not from a Run value.
        Run = CreatePlayerAction(InputButton.KBMRun.ToString());

        OrbitUp = CreatePlayerAction(InputButton.OrbitUp.ToString());
        OrbitDown = CreatePlayerAction(InputButton.OrbitDown.ToString());
        OrbitLeft = CreatePlayerAction(InputButton.OrbitLeft.ToString());
        OrbitRight = CreatePlayerAction(InputButton.OrbitRight.ToString());
        Orbit = CreateTwoAxisPlayerAction(OrbitLeft, OrbitRight, OrbitDown, OrbitUp);
    }

    /// <summary>
    /// Every action here is created with the InputButton name plus a matching GlobalStrings entry
    /// as its second argument.
    /// </summary>
    void Init()
    {
        // Combat
        Attack = CreatePlayerAction(InputButton.Attack.ToString(), GlobalStrings.Instance.ControlAttack);
        Stun = CreatePlayerAction(InputButton.Stun.ToString(), GlobalStrings.Instance.ControlStun);
        Weapon = CreatePlayerAction(InputButton.Weapon.ToString(), GlobalStrings.Instance.ControlWeaponAbility);
        Artifact = CreatePlayerAction(InputButton.Artifact.ToString(), GlobalStrings.Instance.ControlArtifact);
        Companion = CreatePlayerAction(InputButton.Companion.ToString(), GlobalStrings.Instance.ControlCompanion);
        Counter = CreatePlayerAction(InputButton.Counter.ToString(), GlobalStrings.Instance.ControlCounter);
        Dodge = CreatePlayerAction(InputButton.Dodge.ToString(), GlobalStrings.Instance.ControlDodge);
        ProneFinisher = CreatePlayerAction(InputButton.Prone.ToString(), GlobalStrings.Instance.ControlProneFinisher);

        Run = CreatePlayerAction(InputButton.KBMRun.ToString(), GlobalStrings.Instance.ControlRun);
        Up = CreatePlayerAction(InputButton.Up.ToString(), GlobalStrings.Instance.ControlUp);
        Down = CreatePlayerAction(InputButton.Down.ToString(), GlobalStrings.Instance.ControlDown);
        Left = CreatePlayerAction(InputButton.Left.ToString(), GlobalStrings.Instance.ControlLeft);
        Right = CreatePlayerAction(InputButton.Right.ToString(), GlobalStrings.Instance.ControlRight);
        // Built after Left, Right, Down and Up are assigned on the lines above. Creating it
        // earlier would pass unassigned fields.
        Move = CreateTwoAxisPlayerAction(Left, Right, Down, Up);

        OrbitUp = CreatePlayerAction(InputButton.OrbitUp.ToString(), GlobalStrings.Instance.ControlCameraUp);
        OrbitDown = CreatePlayerAction(InputButton.OrbitDown.ToString(), GlobalStrings.Instance.ControlCameraDown);
        OrbitLeft = CreatePlayerAction(InputButton.OrbitLeft.ToString(), GlobalStrings.Instance.ControlCameraLeft);
        OrbitRight = CreatePlayerAction(InputButton.OrbitRight.ToString(), GlobalStrings.Instance.ControlCameraRight);
        // Same axis order as Move: OrbitLeft and OrbitRight give horizontal, OrbitDown and OrbitUp
        // give vertical.
        Orbit = CreateTwoAxisPlayerAction(OrbitLeft, OrbitRight, OrbitDown, OrbitUp);

    }

    /// <summary>
    /// Most actions get one keyboard or mouse binding and one gamepad binding. Stun gets both
    /// middle mouse and E besides its gamepad button, and Run gets LeftControl only, with no
    /// gamepad default.
    /// </summary>
    public static CombatActionSet CreateWithDefaultBindings()
    {
        var actionSet = new CombatActionSet();

        // Each movement direction is bound to a WASD key and to the matching left stick direction.
        actionSet.Up.AddDefaultBinding(Key.W);
        actionSet.Up.AddDefaultBinding(InputControlType.LeftStickUp);
        actionSet.Down.AddDefaultBinding(Key.S);
        actionSet.Down.AddDefaultBinding(InputControlType.LeftStickDown);
        actionSet.Left.AddDefaultBinding(Key.A);
        actionSet.Left.AddDefaultBinding(InputControlType.LeftStickLeft);
        actionSet.Right.AddDefaultBinding(Key.D);
        actionSet.Right.AddDefaultBinding(InputControlType.LeftStickRight);

        // Camera orbit uses IJKL on the keyboard and the right stick on a gamepad.
        actionSet.OrbitUp.AddDefaultBinding(Key.I);
        actionSet.OrbitUp.AddDefaultBinding(InputControlType.RightStickUp);
        actionSet.OrbitDown.AddDefaultBinding(Key.K);
        actionSet.OrbitDown.AddDefaultBinding(InputControlType.RightStickDown);
        actionSet.OrbitLeft.AddDefaultBinding(Key.J);
        actionSet.OrbitLeft.AddDefaultBinding(InputControlType.RightStickLeft);
        actionSet.OrbitRight.AddDefaultBinding(Key.L);
        actionSet.OrbitRight.AddDefaultBinding(InputControlType.RightStickRight);

        actionSet.Attack.AddDefaultBinding(Mouse.LeftButton);
        actionSet.Attack.AddDefaultBinding(InputControlType.Action3); // X / Square

        actionSet.Stun.AddDefaultBinding(Mouse.MiddleButton);
        actionSet.Stun.AddDefaultBinding(Key.E);
        actionSet.Stun.AddDefaultBinding(InputControlType.Action2); // B / Circle

        actionSet.Weapon.AddDefaultBinding(Key.LeftShift);
        actionSet.Weapon.AddDefaultBinding(InputControlType.RightTrigger); // RT

        actionSet.Artifact.AddDefaultBinding(Key.Q);
        actionSet.Artifact.AddDefaultBinding(InputControlType.RightBumper); // RB

        actionSet.Companion.AddDefaultBinding(Key.R);
        actionSet.Companion.AddDefaultBinding(InputControlType.LeftBumper); // LB

        actionSet.Counter.AddDefaultBinding(Mouse.RightButton);
        actionSet.Counter.AddDefaultBinding(InputControlType.Action4); // Y / Triangle

        actionSet.Dodge.AddDefaultBinding(Key.Space);
        actionSet.Dodge.AddDefaultBinding(InputControlType.Action1); // A / Cross

        actionSet.ProneFinisher.AddDefaultBinding(Key.F);
        actionSet.ProneFinisher.AddDefaultBinding(InputControlType.LeftTrigger); // LT

        actionSet.Run.AddDefaultBinding(Key.LeftControl);

        // IncludeUnknownControllers lets binding capture accept controllers without a known
        // profile. MaxAllowedBindingsPerType limits each action to one binding of each source type
        // when bindings are captured by listening.
        actionSet.ListenOptions.IncludeUnknownControllers = true;
        actionSet.ListenOptions.MaxAllowedBindingsPerType = 1;

        return actionSet;
    }
}
