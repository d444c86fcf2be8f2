using System;
using UnityEngine;
using Engine;

internal class Util
{
    public static string CreditFormat(double value, bool roundToThousands = false, bool roundToMillions = false, DecimalFormat decimals = DecimalFormat.NoDecimals)
    {
        string abbrev = string.Empty;

        if (roundToMillions && value > 1000000)
        {
            abbrev = "M";
            value /= 1000000;
        }
        else if (roundToThousands && value > 1000)
        {
            abbrev = "K";
            value /= 1000;
        }

        bool showDecimals = true;
        switch (decimals)
        {
            case DecimalFormat.NoDecimals:
                showDecimals = false;
                break;

            case DecimalFormat.NoDecimalsOverMillion:
                if (value > 1000000)
                {
                    showDecimals = false;
                }
                break;

            case DecimalFormat.OptionalDecimals:
                if ((value % 1) == 0)
                {
                    showDecimals = false;
                }
                break;
        }

        if (!showDecimals)
        {
            return string.Format("{0:#,###0}{1}", value, abbrev);
        }
        else
        {
            return string.Format("{0:#,###0.00}{1}", value, abbrev);
        }
    }

    public static DateTime? ToPST(DateTime? utc)
    {
        if (utc.HasValue)
        {
            return ToPST(utc.Value);
        }
        return null;
    }

    public static DateTime ToPST(DateTime utc)
    {
        return TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), TimeZoneInfo.FindSystemTimeZoneById("America/Los_Angeles"));
    }

    public static DateTime PSTNow()
    {
        return ToPST(DateTime.UtcNow);
    }

    public static DateTime Now()
    {
        return DateTime.Now;
    }

    public static DateTime ConvertToLocal(DateTime utc)
    {
        DateTime specUtc = DateTime.SpecifyKind(utc, DateTimeKind.Utc);

        return specUtc.ToLocalTime();
    }


    public enum DecimalFormat
    {
        NoDecimals,
        OptionalDecimals,
        NoDecimalsOverMillion,
        ShowDecimals
    }



    public static BundleConfig.PromoPlatform GetPromoPlatform()
    {
#if UNITY_EDITOR
        return BundleConfig.PromoPlatform.UnityEditor;
#elif UNITY_IPHONE
        return BundleConfig.PromoPlatform.iOS;
#elif AMAZON_IAP
        return BundleConfig.PromoPlatform.Amazon;
#else
        return BundleConfig.PromoPlatform.Android;
#endif
    }
}
