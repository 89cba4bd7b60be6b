// Placeholder scenes until their builders land.
using UnityEngine;

namespace Start
{
	public static partial class Scenes
	{
		[Scene("Title")]
		private static void BuildTitle()
		{
			Kit.Root();
		}
	}
}
