/// <summary>
/// Four ethnicity choices valued 0 to 3; Caucasian is the default.
/// </summary>
public enum PlayerEthnicity
{
	Caucasian,
	Hispanic,
	Asian,
	African
}
