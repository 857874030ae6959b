namespace Quaterex.ProjectM.Config
{
	/// <summary>
	/// A buf; property bufs change up to three properties.
	/// </summary>
	public class ConfBufInfo
	{
		public int ID;
		public BufTemplateType BuffType;
		public PropertiesId PropertiesId1;
		public int PropertiesValue1;
		public PropertiesId PropertiesId2;
		public int PropertiesValue2;
		public PropertiesId PropertiesId3;
		public int PropertiesValue3;
		public string BuffAttachName;
		public string AttachingEffectRes;
		public string AttachStartEffectRes;
		/// <summary>
		/// Milliseconds; 0 lasts for ever.
		/// </summary>
		public int Duration;
		/// <summary>
		/// Milliseconds between Dot or Hot effects.
		/// </summary>
		public int Interval;
		/// <summary>
		/// Dot or Hot strength, ten-thousandths of attack.
		/// </summary>
		public int BufParam;
		/// <summary>
		/// Tints the model while attached.
		/// </summary>
		public bool SkinCollorRGB;
	}
}
