namespace CoverStationDX.Properties
{
	using System.Configuration;

	/// <summary>
	/// The program's settings, with defaults that point at the files shipped beside the exe.
	/// The image paths are relative to the exe's folder, from which the program is started.
	/// </summary>
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)Synchronized(new Settings());

		public static Settings Default
		{
			get { return defaultInstance; }
		}

		/// <summary>
		/// The name of the per-user folder under ApplicationData.
		/// </summary>
		[ApplicationScopedSetting]
		[DefaultSettingValue("CoverStationDX")]
		public string Title
		{
			get { return (string)this["Title"]; }
		}

		/// <summary>
		/// The launcher database; |DataDirectory| is the exe's folder.
		/// </summary>
		[ApplicationScopedSetting]
		[DefaultSettingValue("Data Source=|DataDirectory|cstation.db")]
		public string ConnectionString
		{
			get { return (string)this["ConnectionString"]; }
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("Content/select-back.png")]
		public string BackSelectImage
		{
			get { return (string)this["BackSelectImage"]; }
		}

		[ApplicationScopedSetting]
		[DefaultSettingValue("Content/select-front.png")]
		public string FrontSelectImage
		{
			get { return (string)this["FrontSelectImage"]; }
		}

		/// <summary>
		/// The face name of the icons' title font.
		/// </summary>
		[ApplicationScopedSetting]
		[DefaultSettingValue("Arial")]
		public string IconFont
		{
			get { return (string)this["IconFont"]; }
		}
	}
}
