/*
 * Contract for an ad player: setup with an optional splash, plus rewarded, full-screen and banner
 * ads.
 */
using UnityEngine;

public interface IADPlayer
{
	void Init(bool showSplash);

    bool LoadRewardAD();

    void ShowRewardAD(int id);

	void CheckRewardAD();

    void LoadFullScreenAD();

    void ShowFullScreenAD();

    void ShowSplash();

    void LoadBanner();

    void ShowBanner();

	void HideBanner();
}
