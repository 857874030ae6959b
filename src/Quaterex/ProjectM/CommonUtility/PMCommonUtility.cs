using System.Collections;
using System.Text;
using Quaterex.ProjectM.Core;

namespace Quaterex.ProjectM.CommonUtility
{
	/// <summary>
	/// Helpers shared by tasks and controllers. The battle scene helpers (touch to grid, simulator
	/// to scene positions, effect attach types) are the battle views' part of this class.
	/// </summary>
	public static partial class PMCommonUtility
	{
		/// <summary>
		/// Plays a sound by its id (e.g. "CommonButton", the ids ClientPref's Str*Sound name).
		/// </summary>
		public static void PlaySoundWithID(string id)
		{
			AudioManager.Instance.PlaySound(id);
		}

		public static void PlayBackgroundMusicWithID(string id)
		{
			AudioManager.Instance.PlayBackGroundMusic(id);
		}

		/// <summary>
		/// Splits "atlas path/sprite name" at the last '/'; a path without '/' is taken as
		/// the sprite name of an unnamed atlas.
		/// </summary>
		public static void GetAtlasAndSpriteNameFromFullPath(string fullPath, ref string atlasPath, ref string spriteName)
		{
			fullPath = fullPath ?? string.Empty;
			int index = fullPath.LastIndexOf('/');
			atlasPath = index < 0 ? string.Empty : fullPath.Substring(0, index);
			spriteName = fullPath.Substring(index + 1);
		}
	}

	public static class CollectionExtensions
	{
		/// <summary>
		/// The items as "{a, b}" (dictionary entries as [key, value]), for logs.
		/// </summary>
		public static string ToStringFull(this IEnumerable items)
		{
			StringBuilder sb = new StringBuilder("{");
			foreach (object item in items)
			{
				if (sb.Length > 1)
				{
					sb.Append(", ");
				}
				sb.Append(item);
			}
			return sb.Append("}").ToString();
		}
	}
}
