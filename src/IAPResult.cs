/*
 * Outcome of a purchase: a success flag and, on failure, the reason.
 */
using UnityEngine;
public class IAPResult
{
    public bool isSuccess;
    public IAPFailReason failReason;
}
