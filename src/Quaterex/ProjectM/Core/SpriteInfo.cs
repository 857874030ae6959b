global using SpriteInfo = Quaterex.ProjectM.Core.SpriteInfo;

using Quaterex.ProjectM.CommonUtility;

namespace Quaterex.ProjectM.Core
{
	/// <summary>
	/// A sprite named by a full path "atlas path/sprite name" (see
	/// PMCommonUtility.GetAtlasAndSpriteNameFromFullPath); atlas is filled once the atlas loads.
	/// </summary>
	public class SpriteInfo
	{
		public SpriteInfo(string fullPath)
		{
			string atlasPath = string.Empty;
			string spriteName = string.Empty;
			PMCommonUtility.GetAtlasAndSpriteNameFromFullPath(fullPath, ref atlasPath, ref spriteName);
			this.atlasPath = atlasPath;
			this.spriteName = spriteName;
		}

		public string atlasPath { get; private set; }

		public string spriteName { get; private set; }

		public UIAtlas atlas { get; set; }

		/// <summary>
		/// Shows info on sprite; a null info leaves the sprite without atlas.
		/// </summary>
		public static void SetSprite(UISprite sprite, SpriteInfo info)
		{
			sprite.atlas = info != null ? info.atlas : null;
			if (info != null)
			{
				sprite.spriteName = info.spriteName;
			}
		}

		public override string ToString()
		{
			return atlasPath + "/" + spriteName + (atlas != null ? "" : " (not loaded)");
		}
	}
}
