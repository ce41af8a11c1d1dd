// Stand-in for GoKit's GoTweenConfig: fluent description of a tween's properties, ease, delay, iterations and handlers.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTweenConfig
{
    internal readonly List<AbstractTweenProperty> tweenProperties = new List<AbstractTweenProperty>();
    internal float delay;
    internal int iterations = 1;
    internal GoLoopType loopType;
    internal GoEaseType easeType;
    internal Action<AbstractGoTween> onCompleteHandler;

    public GoTweenConfig position(Vector3 a_endValue, bool a_isRelative = false)
    {
        return addTweenProperty(new TransformTweenProperty(TransformTweenProperty.Kind.Position, a_endValue, a_isRelative));
    }

    public GoTweenConfig localPosition(Vector3 a_endValue, bool a_isRelative = false)
    {
        return addTweenProperty(new TransformTweenProperty(TransformTweenProperty.Kind.LocalPosition, a_endValue, a_isRelative));
    }

    public GoTweenConfig localRotation(Vector3 a_endValue, bool a_isRelative = false)
    {
        return addTweenProperty(new TransformTweenProperty(TransformTweenProperty.Kind.LocalEulers, a_endValue, a_isRelative));
    }

    public GoTweenConfig scale(float a_endValue, bool a_isRelative = false)
    {
        return scale(new Vector3(a_endValue, a_endValue, a_endValue), a_isRelative);
    }

    public GoTweenConfig scale(Vector3 a_endValue, bool a_isRelative = false)
    {
        return addTweenProperty(new TransformTweenProperty(TransformTweenProperty.Kind.Scale, a_endValue, a_isRelative));
    }

    public GoTweenConfig floatProp(string a_propertyName, float a_endValue, bool a_isRelative = false)
    {
        return addTweenProperty(new MemberTweenProperty(a_propertyName, a_endValue, a_isRelative));
    }

    public GoTweenConfig intProp(string a_propertyName, int a_endValue, bool a_isRelative = false)
    {
        return addTweenProperty(new MemberTweenProperty(a_propertyName, a_endValue, a_isRelative));
    }

    public GoTweenConfig colorProp(string a_propertyName, Color a_endValue, bool a_isRelative = false)
    {
        return addTweenProperty(new MemberTweenProperty(a_propertyName, a_endValue, a_isRelative));
    }

    public GoTweenConfig vector2Prop(string a_propertyName, Vector2 a_endValue, bool a_isRelative = false)
    {
        return addTweenProperty(new MemberTweenProperty(a_propertyName, a_endValue, a_isRelative));
    }

    public GoTweenConfig vector4Prop(string a_propertyName, Vector4 a_endValue, bool a_isRelative = false)
    {
        return addTweenProperty(new MemberTweenProperty(a_propertyName, a_endValue, a_isRelative));
    }

    public GoTweenConfig addTweenProperty(AbstractTweenProperty a_tweenProperty)
    {
        tweenProperties.Add(a_tweenProperty);
        return this;
    }

    public GoTweenConfig setEaseType(GoEaseType a_easeType)
    {
        easeType = a_easeType;
        return this;
    }

    public GoTweenConfig setDelay(float a_seconds)
    {
        delay = a_seconds;
        return this;
    }

    public GoTweenConfig setIterations(int a_iterations)
    {
        iterations = a_iterations;
        return this;
    }

    public GoTweenConfig setIterations(int a_iterations, GoLoopType a_loopType)
    {
        iterations = a_iterations;
        loopType = a_loopType;
        return this;
    }

    public GoTweenConfig onComplete(Action<AbstractGoTween> a_onComplete)
    {
        onCompleteHandler = a_onComplete;
        return this;
    }
}
