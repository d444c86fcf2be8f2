/*
 * Plain data holder with three settable properties: a package name string, a purchase DateTime and
 * a separate time-zone string.
 */
using System;

public class PurchaseFailedPayload
{
    public string PackageName { get; set; }

    public DateTime PurchaseTime { get; set; }

    public string TimeZone { get; set; }
}
