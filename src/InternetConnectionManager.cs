/*
 * Singleton kept across scene loads; a second instance destroys its own game object.
 * IsInternetConnectionAvailable returns false when Unity reports no reachability or when
 * Network.TestConnection throws, and true otherwise, whatever status that test returns.
 */
using UnityEngine;
using System;

public class InternetConnectionManager : MonoBehaviour {
    #region Singleton

    public static InternetConnectionManager i;
    
    #endregion

    static ConnectionTesterStatus connectionTestResult;

    void Awake () {
        if (!i) {
            i = this;
            DontDestroyOnLoad(gameObject);
        }
        
        else {
            Destroy(gameObject);
        }
    }
    
    public static bool IsInternetConnectionAvailable()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
           return false;
        }
        
        else
        {
            try {
                connectionTestResult = Network.TestConnection();
            } 
            
            catch (Exception) {
                return false;
            }

            return true;
        }
    }
}
