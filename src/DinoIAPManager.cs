/*
 * Store managers for each platform: the Amazon one reports the store ID "invalid", the Google one
 * returns a fixed public-key string, and the iOS one adds nothing.
 */
using UnityEngine;

public class DinoIAPManagerAndroidAmazon : KFFIAPManagerAndroidAmazon
{
    public override string STORE_ID
    {
        get
        {
            return "invalid";
        }
    }
}


public class DinoIAPManagerAndroidGoogle : KFFIAPManagerAndroidGoogle
{
    public override string GOOGLEPLAY_PUBLIC_KEY
    {
        get
        {
            return @"YOUR_GOOGLEPLAY_PUBLIC_KEY";
        }
    }
}

public class DinoIAPManagerIOS : KFFIAPManagerIOS
{
}
