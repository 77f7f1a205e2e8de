/*
 * Enumerates the collectible kinds, numbered from zero in declared order.
 */
namespace HideSeek
{
	public enum CollectibleType {
		ball,
		bench,
		birdhouse,
		clothesline,
		doghouse,
		door,
		duck,
		dumpster,
		gardenhose,
		giraffe,
		mailbox,
		msign,
		pavillion,
		picketfence,
		picnictable,
		roundsign,
		sandbox,
		slide,
		sprinkler, 
		store, 
		streetlamp, 
		streetlight, 
		swingset, 
		trashcan, 
		tireswing, 
		yardhoop, 
		/// <summary>
		/// Its value is 26, the count of kinds declared above it.
		/// </summary>
		TOTAL_COLLECTIBLES
	}
}
