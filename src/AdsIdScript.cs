/*
 * Holds ad unit id strings by platform and ad format as static fields that can be read without an
 * instance or scene object.
 */
using UnityEngine;

public class AdsIdScript : MonoBehaviour {
    public static string m_androidAdmobBannerId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
    public static string m_androidAdmobInterstitalId = "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY";
    public static string m_androidAdmobRewardedAdID = string.Empty;
    public static string m_IOSAdmobBannerId = string.Empty;
    public static string m_IOSAdmobInterstitalId = string.Empty;
    public static string m_IOSAdmobRewardedAdID = string.Empty;
}
