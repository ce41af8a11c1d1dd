/// <summary>
/// UI object with a selection category that can be read and written.
/// </summary>
public interface IUISelectionObject
{
	SelectionCategory SelectionCategory { get; set; }
}
