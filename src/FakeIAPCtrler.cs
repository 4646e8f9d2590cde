/*
 * An IIAPCtrler whose purchase is a choose dialog instead of a store. The confirm button reports
 * success through onResult, and the other button reports failure with NotCpl.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

class FakeIAPCtrler : IIAPCtrler
{
    private UIMgr ui;
    private Dictionary<string, IAPInfo> iapInfos;

    /// <summary>
    /// Both result objects are single instances shared by every callback.
    /// </summary>
    private IAPResult success = new IAPResult {
        isSuccess = true,
        failReason = IAPFailReason.None
    };
    private IAPResult fail = new IAPResult {
        isSuccess = false,
        failReason = IAPFailReason.NotCpl
    };

    public FakeIAPCtrler(Dictionary<string, IAPInfo> iapInfos, UIMgr ui) {
        this.iapInfos = iapInfos;
        this.ui = ui;
    }

    public void BuyProduct(string id, Action<IAPResult> onResult) {
        ui.ShowChoose("购物时间", "是否购买", () => {
            onResult?.Invoke(success);
        }, "完整观看", "提前关闭", () => {
            onResult?.Invoke(fail);
        });
    }

    public void CheckProduct(string id, Action<IAPResult> onResult) {

    }
}
