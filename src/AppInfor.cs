/*
 * Plain serializable data holders: AppInfor groups an app's name, package, analytics, Facebook,
 * store link and notification strings, and AdsInfor groups ad unit ID strings.
 */
using UnityEngine;
using System;

[Serializable]
public class AppInfor
{
    public string name;
    public string package;
    public string analytics;
    public string facebook_name;
    public string facebook_appid;
    public string link_store;
    public string notify_api;
    public string notify_token;
}

[Serializable]
public class AdsInfor
{
    public string admobBannerID;
    public string admobPopupID;
    public string admobVideoID;
    public string unityAdsID;
}
