using System;

/// <summary>
/// Beat settings of the AIManager.
/// </summary>
[Serializable]
public class AIBeatData
{
}
