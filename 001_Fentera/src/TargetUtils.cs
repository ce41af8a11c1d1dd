/*
 * Chooses enemy Targetables for a source. FindTarget and FindProneTarget score candidates inside a
 * range and view cone, weighting angle by 1.5 and distance by 1.0 relative to their limits, and
 * keep the lowest score. FindTarget also filters on prone state and, depending on the attack mode,
 * favours armoured or stunned targets. FindTargetToFace picks the nearest attackable enemy in line
 * of sight at any range. GetTargetable resolves a collider to its Targetable.
 */
using UnityEngine;

public static class TargetUtils
{
    /// <summary>
    /// Lower scores win, so adding this negative amount makes a target preferred. A candidate at
    /// the edge of both cone and range scores 2.5, so with the bonus it still beats any unbonused
    /// target scoring above 0.5.
    /// </summary>
    private const float StunnedTargetScore = -2.0f;

    public static Targetable FindTarget(Targetable a_targetable, Vector3 a_direction, float a_range, float a_angle, bool a_prone, ActionMelee.Mode a_attackMode = ActionMelee.Mode.Attack)
    {
        Targetable result = null;
        float bestScore = float.MaxValue;

        bool stunning = a_attackMode == ActionMelee.Mode.Stun;
        bool attacking = a_attackMode == ActionMelee.Mode.Attack;

        Vector3 sourcePosition = a_targetable.AimTransform.position;

        BetterList<Targetable> targetsInRange = a_targetable.EnumerateWithinRadiusLOS(a_range, a_targetable.GetEnemyTeams());
        for (int targetIndex = 0, targetCount = targetsInRange.size; targetIndex < targetCount; targetIndex++)
        {
            Targetable target = targetsInRange[targetIndex];
            if (!a_targetable.CanAttack(target))
                continue;

            var stunned = false;

            Controller controller = target.Controller;
            // Only a target whose controller has a Prone value can count as prone. Any other
            // target is treated as standing.
            var prone = object.ReferenceEquals(controller, null) ? null : controller.Prone;
            if (prone != null)
            {
                var isTargetProne = false;

                var actor = target.GetComponent<Actor>();
                if (!object.ReferenceEquals(actor, null))
                {
                    var hitAction = actor.GetRunningAction<ActionHit>();
                    var proneAction = actor.GetRunningAction<IActionProne>();
                    // The target counts as prone when a running ActionHit is a knockdown, or when
                    // an IActionProne is running and its IsProne is false; && binds before ||.
                    isTargetProne = hitAction != null && hitAction.IsKnockdown || proneAction != null && !proneAction.IsProne;
                }

                // Keeps only targets whose prone state matches a_prone.
                if (a_prone != isTargetProne)
                    continue;
            }
            else
            {
                // Targets without a Prone value are skipped in a prone search. Only these targets
                // are checked for stun.
                if (a_prone)
                    continue;

                if (!object.ReferenceEquals(controller, null))
                {
                    if (controller.IsStunned())
                    {
                        stunned = true;
                    }
                }
            }

            float angle = Targetable.Angle(target, sourcePosition, a_direction);
            if(angle > a_angle)
                continue;

            float distanceSq = Targetable.DistanceSq(target, sourcePosition);

            // Example with a_angle 60 and a_range 3, for a target at 30 degrees and 1.5 units: 0.5
            // * 1.5 + (2.25 / 9) * 1.0 = 1.0. At equal fractions the angle term weighs more.
            float score = ((angle / a_angle) * 1.5f) + ((distanceSq / (a_range * a_range)) * 1.0f);

            // A target counts as armoured if its controller has any armour entries or is blocking.
            var hasArmour = !object.ReferenceEquals(controller, null) && (controller.Armor.Count > 0 || controller.Blocking);
            // In Stun mode, armoured or blocking targets get the bonus. In Attack mode, stunned
            // targets get it. An armoured target outside Stun mode falls through to the stun
            // check.
            if(hasArmour && stunning != false)
            {
                score += StunnedTargetScore;
            }
            else if (stunned)
            {
                if (attacking)
                {
                    score += StunnedTargetScore;
                }
            }
            
            // The comparison is strict, so on equal scores the earlier candidate is kept.
            if (object.ReferenceEquals(result, null) || score < bestScore)
            {
                result = target;
                bestScore = score;
            }
        }

        return result;
    }

    /// <summary>
    /// Works like FindTarget but accepts only prone targets. It walks all enemies and applies the
    /// range limit itself using squared distances. The prone, CanAttack and LOS checks run only for
    /// candidates that would beat the current best.
    /// </summary>
    public static Targetable FindProneTarget(Targetable a_targetable, Vector3 a_direction, float a_meleeRange, float a_meleeAngle)
    {
        Targetable result = null;
        float bestScore = float.MaxValue;

        float meleeRangeSq = a_meleeRange * a_meleeRange;
        Vector3 sourcePosition = a_targetable.AimTransform.position;

        BetterList<Targetable> targetsAll = a_targetable.EnumerateAll(a_targetable.GetEnemyTeams());
        for (int targetIndex = 0, targetCount = targetsAll.size; targetIndex < targetCount; targetIndex++)
        {
            Targetable target = targetsAll[targetIndex];

            float distanceSq = Targetable.DistanceSq(target, sourcePosition);
            if (distanceSq > meleeRangeSq)
                continue;


            float angle = Targetable.Angle(target, sourcePosition, a_direction);
            if (angle > a_meleeAngle)
                continue;

            float score = ((angle / a_meleeAngle) * 1.5f) + ((distanceSq / meleeRangeSq) * 1.0f);

            if (object.ReferenceEquals(result, null) || score < bestScore)
            {
                var isProne = false;
                var controller = target.Controller;
                if (!object.ReferenceEquals(controller, null))
                {
                    if (controller.Prone != null)
                    {
                        var actor = target.GetComponent<Actor>();
                        if (!object.ReferenceEquals(actor, null))
                        {
                            var hitAction = actor.GetRunningAction<ActionHit>();
                            var proneAction = actor.GetRunningAction<IActionProne>();
                            // This is the same prone test as in FindTarget.
                            isProne = hitAction != null && hitAction.IsKnockdown || proneAction != null && !proneAction.IsProne;
                        }
                    }
                }
                
                if (!isProne)
                    continue;

                if (!a_targetable.CanAttack(target) || !a_targetable.LOS(target))
                    continue;

                result = target;
                bestScore = score;
            }
        }

        return result;
    }

    // LOS is required otherwise it will go to places unfricking believable
    public static Targetable FindTargetToFace(Targetable a_targetable, ref float a_distanceSq)
    {
        // Returns the nearest enemy that can be attacked and is in line of sight, with no range
        // limit. a_distanceSq receives its squared distance and is left unchanged if nothing
        // qualifies.
        Targetable result = null;
        float bestDistanceSq = float.MaxValue;

        Vector3 sourcePosition = a_targetable.AimTransform.position;

        BetterList<Targetable> targetsInRange = a_targetable.EnumerateAll(a_targetable.GetEnemyTeams());
        for (int targetIndex = 0, targetCount = targetsInRange.size; targetIndex < targetCount; targetIndex++)
        {
            Targetable target = targetsInRange[targetIndex];

            float distanceSq = Targetable.DistanceSq(target, sourcePosition);

            var distance = distanceSq;

            if (object.ReferenceEquals(result, null) || distance < bestDistanceSq)
            {
                // Attack and LOS checks are done only for candidates closer than the current best.
                if (!a_targetable.CanAttack(target) || !a_targetable.LOS(target))
                    continue;

                result = target;
                bestDistanceSq = distance;

                a_distanceSq = distanceSq;
            }
        }

        return result;
    }

    /// <summary>
    /// Checks for a Targetable on the collider's own GameObject first, then for one referenced by a
    /// TargetableShape there. Returns null if neither is found.
    /// </summary>
    public static Targetable GetTargetable(Collider a_collider)
    {
        Targetable targetable = null;

        //try just getting it
        targetable = a_collider.GetComponent<Targetable>();
        if (targetable != null)
            return targetable;


        //Try the shape component
        TargetableShape shape = a_collider.GetComponent<TargetableShape>();
        if (shape != null)
        {
            targetable = shape.targetable;
            if (targetable != null)
                return targetable;
        }

        return null;
    }
}
