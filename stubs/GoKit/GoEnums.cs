// Stand-in for GoKit's enums GoEaseType, GoLoopType and GoTweenState.
public enum GoEaseType
{
    Linear,
    SineIn, SineOut, SineInOut,
    QuadIn, QuadOut, QuadInOut,
    CubicIn, CubicOut, CubicInOut,
    QuartIn, QuartOut, QuartInOut,
    QuintIn, QuintOut, QuintInOut,
    ExpoIn, ExpoOut, ExpoInOut,
    CircIn, CircOut, CircInOut,
    ElasticIn, ElasticOut, ElasticInOut,
    Punch,
    BackIn, BackOut, BackInOut,
    BounceIn, BounceOut, BounceInOut
}

public enum GoLoopType
{
    RestartFromBeginning,
    PingPong
}

public enum GoTweenState
{
    Running,
    Paused,
    Complete,
    Destroyed
}
