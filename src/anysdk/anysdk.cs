namespace anysdk
{
		/// <summary>
		/// The type of advertisement.
		/// </summary>
		public enum AnySDKAdsTypeEnum
		{
				/// <summary>
				/// Numbers are passed to the native SDK, so they must stay as listed.
				/// </summary>
				AD_TYPE_BANNER = 0,
				AD_TYPE_FULLSCREEN = 1,
				AD_TYPE_MOREAPP = 2,
				AD_TYPE_OFFERWALL = 3
		}

		/// <summary>
		/// The placement of ToolBar.
		/// </summary>
		public enum AnySDKToolBarPlaceEnum
		{
				kToolBarTopLeft = 1,
				kToolBarTopRight = 2,
				kToolBarTopLeftMid = 3,
				kToolBarTopRightMid = 4,
				kToolBarTopBottomLeft = 5,
				kToolBarTopBottomRight = 6,
				/// <summary>
				/// Misspelling kept as it stands; -1 marks an unknown placement.
				/// </summary>
				kUnkown = -1,
		}
}
