/// <summary>
/// Callback signatures shared by the ads, IAP, rating and parent gate flows.
/// </summary>
namespace Delegates
{
	/// <summary>
	/// A callback with no arguments (video finished, rate clicked, IAP ready...).
	/// </summary>
	public delegate void Simple();

	/// <summary>
	/// A callback with one argument, such as the product id of a purchase or a restore.
	/// </summary>
	public delegate void OneParam(object param);
}
