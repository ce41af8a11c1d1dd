using System;

namespace Fentera.Quality
{
	/// <summary>
	/// A named graphics preset: the general and camera quality settings it sets.
	/// </summary>
	[Serializable]
	public class QualityLevel
	{
		public string Name;
		public bool ShowInMenu = true;
		public GeneralQualitySettings GeneralSettings = new GeneralQualitySettings();
		public CameraQualitySettings CameraSettings = new CameraQualitySettings();
	}
}
