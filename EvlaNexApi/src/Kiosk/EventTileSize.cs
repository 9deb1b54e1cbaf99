/*
 * Tile layout choice delivered in SiteSettings.EventTileSize.
 */
namespace EvlaNex.Api.Kiosk
{
	public enum EventTileSize
	{
		Tall,
		Large
	}
}
