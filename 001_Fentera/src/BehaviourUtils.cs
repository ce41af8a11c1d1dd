using Fentera;
using UnityEngine;

/// <summary>
/// Finds what the conditions and actions of a character's behaviour talk about: the character
/// itself, what it targets or the player.
/// </summary>
public static class BehaviourUtils
{
    #region Types

    /// <summary>
    /// Whose point of view a condition takes.
    /// </summary>
    public enum Context
    {
        Self,
        Target,
        Player
    }

    #endregion Types

    #region Public Functions

    /// <summary>
    /// The action a_component belongs to: its condition owner when that is an action, else the
    /// closest action above it.
    /// </summary>
    public static Action GetAction(Component a_component)
    {
        if (a_component == null)
        {
            return null;
        }

        Condition condition = a_component as Condition;
        if (condition != null)
        {
            Action owner = condition.Owner as Action;
            if (owner != null)
            {
                return owner;
            }
        }

        return a_component.GetComponentInParent<Action>();
    }

    /// <summary>
    /// The actor a_component belongs to.
    /// </summary>
    public static Actor GetActor(Component a_component)
    {
        if (a_component == null)
        {
            return null;
        }

        Action action = GetAction(a_component);
        if (action != null && action.Actor != null)
        {
            return action.Actor;
        }

        return a_component.GetComponentInParent<Actor>();
    }

    /// <summary>
    /// The object a_context names, seen from the actor of a_component; null when there is none.
    /// </summary>
    public static GameObject GetContext(this Component a_component, Context a_context)
    {
        Actor actor = GetActor(a_component);
        return GetContext(actor != null ? actor.gameObject : null, a_context);
    }

    public static Actor GetContextActor(this Component a_component, Context a_context)
    {
        GameObject context = GetContext(a_component, a_context);
        return context != null ? context.GetComponent<Actor>() : null;
    }

    public static Targetable GetContextTargetable(this Component a_component, Context a_context)
    {
        GameObject context = GetContext(a_component, a_context);
        return context != null ? context.GetComponent<Targetable>() : null;
    }

    /// <summary>
    /// The component T of the object a_context names, seen from a_self.
    /// </summary>
    public static T GetContext<T>(GameObject a_self, Context a_context) where T : Component
    {
        GameObject context = GetContext(a_self, a_context);
        return context != null ? context.GetComponent<T>() : null;
    }

    /// <summary>
    /// The object a_context names, seen from a_self: a_self, its target (the AI's target, else the
    /// target of its running targeting action) or the player.
    /// </summary>
    public static GameObject GetContext(GameObject a_self, Context a_context)
    {
        switch (a_context)
        {
            case Context.Self:
                return a_self;

            case Context.Target:
            {
                Targetable target = GetTarget(a_self);
                return target != null ? target.gameObject : null;
            }

            case Context.Player:
            {
                PlayerController player = PlayerController.Instance;
                return player != null ? player.gameObject : null;
            }
        }

        return null;
    }

    #endregion

    #region Private Functions

    private static Targetable GetTarget(GameObject a_self)
    {
        if (a_self == null)
        {
            return null;
        }

        AIController aiController = a_self.GetComponent<AIController>();
        if (aiController != null && aiController.Target != null)
        {
            return aiController.Target;
        }

        Actor actor = a_self.GetComponent<Actor>();
        if (actor != null)
        {
            IActionTarget action = actor.GetRunningAction<IActionTarget>();
            if (action != null)
            {
                return action.Target;
            }
        }

        return null;
    }

    #endregion
}
