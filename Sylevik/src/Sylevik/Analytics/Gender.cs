namespace Sylevik.Analytics
{
	/// <summary>
	/// Specification for user gender identification.
	/// </summary>
	public enum Gender {
		/// <summary>
		/// The value given to IAnalyticsService.ReportGender.
		/// </summary>
		Male,
		Female,
		Other,
		Unknown
	}
}
