namespace BeadSort {
	/// <summary>
	/// Screen identifiers; the meaning of each value is set by its name, so renaming one may break
	/// lookups done by name.
	/// </summary>
	public enum UIName
	{
		/// <summary>
		/// 加载界面
		/// </summary>
		LoadPage,
		/// <summary>
		/// 关卡界面
		/// </summary>
		StagePage,
		/// <summary>
		/// 平台搬砖关卡页面
		/// </summary>
		TgdsStagePage,
		/// <summary>
		/// 关卡完成界面
		/// </summary>
		EndPanel,
		/// <summary>
		/// 奖励关卡提示页面
		/// </summary>
		SpStageAskPanel,
		///<summary>
		/// 引导动画
		///</summary>
		GuidePanel,
		/// <summary>
		/// 试玩IP提示界面
		/// </summary>
		TrialPanel,
		/// <summary>
		/// 返回搬砖提示界面
		/// </summary>
		FkbzTrialPanel,
		/// <summary>
		/// 平台搬砖结算界面（微信）
		/// </summary>
		TgdsEndPanel,
	}

	/// <summary>
	/// Effect ids, looked up by name like the screens.
	/// </summary>
	public enum FX
	{
		GetCoin,
	}
}
