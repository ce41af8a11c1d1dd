using System;

namespace Fentera.Settings.Models
{
	/// <summary>
	/// The gameplay page of the settings.
	/// </summary>
	[Serializable]
	public class GeneralSettings : BaseSettings
	{
		public GeneralSettings() {}

		public override string Name
		{
			get { return "GeneralSettings"; }
		}

		public override string Icon
		{
			get { return "gui_settings_gameplay_icon"; }
		}
	}
}
