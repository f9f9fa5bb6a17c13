/*
 * Gathers the string identifiers for ground, end and portal platforms, collectables, collectable
 * parts and the player into one shared list.
 */
using System.Collections.Generic;

namespace Base
{
	public static class GameplayGroups
	{
		public static readonly List<string> SafeCollisionGroup = new List<string>
		{
			StringLiterals.GroundStr,
			StringLiterals.EndPlatformStr,
			StringLiterals.CollectableTag,
			StringLiterals.PlayerTagStr,
			StringLiterals.PortalPlatformStr,
			StringLiterals.CollectablePartTag
		};
	}
}
