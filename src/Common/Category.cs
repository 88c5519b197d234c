namespace Fenvato.Smartpoint.Plugin.Common
{
	/// <summary>
	/// Class for category description look up
	/// </summary>
	public class Category
	{
		/// <summary>
		/// Gets or sets the category identifier.
		/// </summary>
		/// <value>
		/// The identifier. (AVAIL, PNR, AIR, etc)
		/// </value>
		public string Id { get; set; }

		/// <summary>
		/// Gets or sets the category description.
		/// </summary>
		/// <value>
		/// The category description.
		/// </value>
		public string Description { get; set; }
	}
}
