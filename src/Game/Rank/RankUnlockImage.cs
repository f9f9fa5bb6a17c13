/*
 * Exposes one Image field for a rank-unlock object's picture.
 */
using System.Security.Cryptography.X509Certificates;
using Shop.Accessories.Bundle;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Rank
{
	public class RankUnlockImage: MonoBehaviour
	{
		public Image RankUnlockImageObj;
	}
}
