namespace RFsynth6.Model {
	/// <summary>
	/// Identity codes step by 4, so the two lowest bits are always zero; the summaries give each
	/// value in decimal.
	/// </summary>
	public enum Ident :ulong {
		/// <summary>
		/// =0
		/// </summary>
		RF2000					=0x00,
		/// <summary>
		/// =4
		/// </summary>
		RF1000					=0x04,
		/// <summary>
		/// =8
		/// </summary>
		LETIS					=0x08,
		/// <summary>
		/// =12
		/// </summary>
		RF910					=0x0C,
		/// <summary>
		/// =16
		/// </summary>
		EMCENGINEER				=0x10,
		/// <summary>
		/// =20
		/// </summary>
		RF915					=0x14,
		/// <summary>
		/// These reserved codes keep the step-of-4 sequence continuous; new identities should take
		/// a reserved slot rather than a value between steps.
		/// </summary>
		NotUsed0x18				=0x18,
		NotUsed0x1C				=0x1C,
		NotUsed0x20				=0x20,
		/// <summary>
		/// =36
		/// </summary>
		RF3000					=0x24,
		/// <summary>
		/// =40
		/// </summary>
		RFIC4_6					=0x28,
		/// <summary>
		/// =44
		/// </summary>
		SA1002_3000				=0x2C,
		/// <summary>
		/// =48
		/// </summary>
		RF3000_RF6000_MK2		=0x30,
		NotUsed0x34				=0x34,
	}
}
