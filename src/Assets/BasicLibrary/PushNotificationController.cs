/*
 * Sets up the OneSignal push service and offers a separate call that asks the user for push
 * permission. InitPushNotificationService is static and configures the service, and the instance
 * method RegisterForPushNotifications triggers the permission request.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SimpleJSON;

public class PushNotificationController
{

    public static void InitPushNotificationService()
    {
        // Starts the OneSignal setup with the app id and the opened-notification handler, and
        // shows nothing when a notification arrives while the app is in focus.
        OneSignal.UnityBuilder builder = OneSignal.StartInit("ONESIGNAL_APP_ID_PLACEHOLDER", null)
        .HandleNotificationOpened(HandleNotification)
        .InFocusDisplaying(OneSignal.OSInFocusDisplayOption.None);        
        
               
        // With auto prompt off, OneSignal does not ask for permission at startup, so the prompt
        // appears only after RegisterForPushNotifications is called.
        builder.Settings (
        new Dictionary<string, bool>() {
            { "kOSSettingsAutoPrompt", false },
            { "kOSSettingsInAppLaunchURL", true }
            }
            ).EndInit();
                
        
        
    }
    
    public void RegisterForPushNotifications()
    {
        OneSignal.RegisterForPushNotifications();    
    }
    
    static void HandleNotification(OSNotificationOpenedResult result)
    {
    }
    
    static void OnPushDataSendedToServer(string result)
    {
        Debug.Log("Push Data registered on CALROVEL Server");
    }

    public enum PUSH_TYPE
    {
        DEFAULT,
        SEND_CHALLENGE,
        DECLINE_CHALLENGE
    }

    public static void SendPushTo(string userId, Dictionary<string, string> customData, string esMessage, string enMessage)
    {
    }
    
}
