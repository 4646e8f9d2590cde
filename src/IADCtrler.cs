using System;
using UnityEngine;

public enum ADType
{
	Banner,
	Video,
	VideoSkipable,
}

/// <summary>
/// Slots prefixed R are rewarded video placements and F are full-screen placements; Unknow is the
/// default value.
/// </summary>
public enum AdSlot
{
	Unknow,

	/// <summary>
	/// 横幅
	/// </summary>
	Banner,
	/// <summary>
	/// 全屏
	/// </summary>
	FullScreen,
	/// <summary>
	/// 激励视频
	/// </summary>
	Reward,
	/// <summary>
	/// 激励视频 - 跳关
	/// </summary>
	RSkipStage,
	/// <summary>
	/// 激励视频 - 进入奖励关卡
	/// </summary>
	RIntoSpStage,
	/// <summary>
	/// 激励视频 - 皮肤试玩
	/// </summary>
	RTrialSkin,
	/// <summary>
	/// 全屏 - 关卡完成进入下一关
	/// </summary>
	FNextStage,
	/// <summary>
	/// 全屏 - 关卡完成重玩
	/// </summary>
	FRetryStage,
}

/// <summary>
/// None is the default value and means no failure.
/// </summary>
public enum ADFailReason
{
	None,
	NotReady,
	NotCpl,
	Error,
}

public interface IADCtrler {

	/// <summary>
	/// Slots are passed as strings here, not as AdSlot values.
	/// </summary>
	void PreLoadAd(ADType type, string slot, Action<ADResult> onResult = null);
	/// <summary>
	/// The onShow callback is separate from onResult, so display and completion can be handled
	/// apart.
	/// </summary>
	void ShowAd(ADType type, string slot, Action<ADResult> onResult = null, Action onShow = null);
	void HideAd(ADType type, string slot);
}
