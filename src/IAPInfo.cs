/*
 * Describes a purchasable product: its id, display info and a Type saying whether it is bought
 * once or for each round. The first constructor takes the Type and leaves bb null, the
 * two-argument one makes Each, and the one taking a LocalStorageBBBool makes Once and stores it.
 */
using System;
public class IAPInfo
{
    public Type type;
    public string id;
    public string info;
    public LocalStorageBBBool bb;

    public IAPInfo(Type type, string id, string info) {
        this.type = type;
        this.id = id;
        this.info = info;
    }
    public IAPInfo(string id, string info) {// 默认Type.Each
        type = Type.Each;
        this.id = id;
        this.info = info;
    }
    public IAPInfo(string id, string info, LocalStorageBBBool bb) {// 默认Type.Once
        type = Type.Once;
        this.id = id;
        this.info = info;
        this.bb = bb;
    }

    public enum Type
    {
        Once = 0, // 一把
        Each = 1, // 每把(下一个大局换赛道时变为未购买)
    }
}
