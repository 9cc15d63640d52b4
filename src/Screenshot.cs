/*
 * Captures the game view to a texture and shares it through an Android send intent. capture waits
 * an optional delay, fills the score overlay and renders three cameras into a new RenderTexture.
 * show then reads that texture into screenshotTexture and puts a centred 4:3 crop on
 * polaroidImage, and share writes the same crop to a PNG and opens a share chooser. The level-up
 * path, started by shareLevelUp, renders only the UI camera, shares the full frame and then runs a
 * stored callback. renderTexture and screenshotTexture carry the image between these steps, so
 * capture must finish before show, and show before share.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Screenshot : MonoBehaviour
{
    /// <summary>
    /// Static handle to the instance, set in Awake; with several instances the last one to wake is
    /// kept.
    /// </summary>
    public static Screenshot i;
    public Camera mainCamera;
    public Camera backgroundCamera;
    public Camera screenshotCamera;
    public Camera uiCamera;

    public Image polaroidImage;
    public GameObject highscoreRibbon;
    public Text scoreText;

    private RenderTexture renderTexture;
    private Texture2D screenshotTexture;

    /// <summary>
    /// Handle of the running capture; capture() stops it before starting another, so a new request
    /// cancels a pending delayed one.
    /// </summary>
    private Coroutine captureCoroutine = null;
    /// <summary>
    /// Callback stored by shareLevelUp and invoked in the finally block of saveAndShareLevelUp.
    /// </summary>
    private Action showLevelUpButtons;

    void Awake() 
    {
        i = this;
    }

    public void capture(float delay)
    {
        if (captureCoroutine != null) 
        {
            StopCoroutine(captureCoroutine);
        }
        
        captureCoroutine = StartCoroutine(makeScreenshot(delay));
    }

    public void show()
    {
        StartCoroutine(prepareScreenshot());
    }

    /// <summary>
    /// Waits the delay, fills the score overlay, then renders the background, main and screenshot
    /// cameras into one new RenderTexture, which it leaves in renderTexture for prepareScreenshot.
    /// </summary>
    IEnumerator makeScreenshot(float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        int width = Screen.width;
        int height = Screen.height;

        //ADD SCORE TO SCREENSHOT
        scoreText.text = ScoreModel.i.getScore().ToString();
        // The score text and ribbon are set before rendering so the overlay camera draws the
        // current values into the capture.
        highscoreRibbon.SetActive(ScoreModel.i.isHighscore());

        // Screen-sized target with a 24-bit depth buffer; prepareScreenshot destroys it after
        // reading.
        renderTexture = new RenderTexture(width, height, 24);

        backgroundCamera.targetTexture = renderTexture;
        mainCamera.targetTexture = renderTexture;
        screenshotCamera.targetTexture = renderTexture;
        // The overlay camera is enabled only for the capture and is disabled again at the end of
        // this coroutine.
        screenshotCamera.enabled = true;

        //Wait for all cameras to render
        yield return new WaitForEndOfFrame();

        // The cameras render one after another into the same texture, so this call order decides
        // what ends up on top; the overlay camera draws last.
        backgroundCamera.Render();
        mainCamera.Render();
        screenshotCamera.Render();

        // Clearing the targets sends the cameras back to drawing on screen.
        screenshotCamera.targetTexture = null;
        backgroundCamera.targetTexture = null;
        mainCamera.targetTexture = null;
        screenshotCamera.enabled = false;
    }

    /// <summary>
    /// Reads renderTexture into a fresh screenshotTexture, frees the previous texture and its
    /// sprite, and shows a centred 4:3 crop on polaroidImage.
    /// </summary>
    IEnumerator prepareScreenshot()
    {
        //Wait for all cameras to render
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;

        //Create texture
        RenderTexture.active = renderTexture;
        // The last show's sprite and texture are destroyed before new ones take their place.
        if (screenshotTexture != null)
        {
            // The sprite is destroyed only when it was built from the old texture, so a sprite set
            // on the image by other code is left alone.
            if (polaroidImage.sprite != null && polaroidImage.sprite.texture == screenshotTexture)
            {
                Destroy(polaroidImage.sprite);
            }
            Destroy(screenshotTexture);
        }
        screenshotTexture = new Texture2D(width, height, TextureFormat.ARGB32, false);
        // ReadPixels copies from the active render texture, which is renderTexture set just above,
        // into the new texture at 0,0.
        screenshotTexture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        screenshotTexture.Apply();
        
        RenderTexture.active = null;
        // The render texture is destroyed here, so each show needs a new capture before it.
        Destroy(renderTexture);

        //Wait one frame to wait ReadPixels
        yield return 0;

        //Create sprite from texture
        float startX = 0;
        float bigWidth = width;
        float bigHeight = width * 0.75f;
        // The crop is full width and 0.75 of the width tall, centred vertically: on 1080x1920,
        // bigHeight = 810 and startY = (1920 - 810) / 2 = 555. It fits only when height is at
        // least 0.75 times width.
        float startY = (height - bigHeight) / 2f;
        polaroidImage.sprite = Sprite.Create(screenshotTexture, new Rect(startX, startY, bigWidth, bigHeight), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Reads screenshotTexture, so show must have finished first; writes the crop to a PNG and
    /// opens the Android share chooser with the image and text.
    /// </summary>
    public void share()
    {
        AnalyticsManager.i.handleShareScore();

        // The score fills the {0} slot of the localized SHARE_TEXT string.
        string text = string.Format(I2.Loc.ScriptLocalization.Get("SHARE_TEXT"), ScoreModel.i.getScore());
        string screenShotPath = writeScreenshotToFile();
        
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        
        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + screenShotPath);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        intentObject.Call<AndroidJavaObject>("setType", "image/png");
        // The message is the localized line followed by the store URL from GameController.
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text + " Google Play: " + GameController.i.androidStoreUrl);
        
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Your Score!");
        
		currentActivity.Call("startActivity", chooser);
    }

    /// <summary>
    /// Renders only the UI camera into a new renderTexture, then after half a second reads and
    /// shares it through saveAndShareLevelUp.
    /// </summary>
    IEnumerator makeLevelUpScreenShot(float delay)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        int width = Screen.width;
        int height = Screen.height;

        renderTexture = new RenderTexture(width, height, 24);

        uiCamera.targetTexture = renderTexture;

        //Wait for ui camera to render
        yield return new WaitForEndOfFrame();

        uiCamera.Render();
        uiCamera.targetTexture = null;
         
        //Wait extra half second for level up to register
        yield return new WaitForSeconds(0.5f);

        saveAndShareLevelUp();
    }

    /// <summary>
    /// All steps sit in try, so any exception is only logged and the finally block still calls
    /// showLevelUpButtons.
    /// </summary>
    void saveAndShareLevelUp()
    {
        try {
            int width = Screen.width;
            int height = Screen.height;

            //Create texture
            RenderTexture.active = renderTexture;
            // Replaces screenshotTexture, the same field share() reads.
            screenshotTexture = new Texture2D (width, height, TextureFormat.ARGB32, false);
            screenshotTexture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            screenshotTexture.Apply();
            
            RenderTexture.active = null;
            Destroy(renderTexture);
    
            string shareText="Level Up in #JumpingJoe! #ZentaDor";
            string screenShotPath = writeLevelUpScreenshotToFile();
            
            AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject ("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + screenShotPath);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            intentObject.Call<AndroidJavaObject>("setType", "image/png");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText + " Google Play: " + GameController.i.androidStoreUrl);
            
            AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject> ("currentActivity");
            AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Your Score!");
            
            currentActivity.Call ("startActivity", chooser);
        } catch (System.Exception ex) {
            Debug.LogError (ex.Message);
        } finally {
            if (showLevelUpButtons != null) {
                showLevelUpButtons ();
            }
        }
    }

    /// <summary>
    /// Keeps the callback for after the share attempt; a later call replaces any earlier stored
    /// callback.
    /// </summary>
    public void shareLevelUp(Action showLevelUpButtons)
    {
        this.showLevelUpButtons = showLevelUpButtons;
        StartCoroutine(makeLevelUpScreenShot(0f));
    }

    /// <summary>
    /// Copies the whole screen-sized texture into a temporary one, encodes it as PNG and writes it
    /// to a fixed file name, overwriting the last one.
    /// </summary>
    private string writeLevelUpScreenshotToFile()
    {
        int x = 0;
        int width = Screen.width;
        int height = Screen.height;
        int y = 0;

        //Create smaller texture from big texture
        Texture2D smallImage = new Texture2D(width, height, TextureFormat.ARGB32, false);
        smallImage.SetPixels(0, 0, width, height, screenshotTexture.GetPixels(x, y, width, height));
        smallImage.Apply();

        // Encode texture into PNG
        byte[] bytes = smallImage.EncodeToPNG();
        // Only the encoded bytes are needed from here on, so the temporary texture is destroyed
        // right away.
        Destroy(smallImage);


        string path = Application.persistentDataPath + "/jj_levelUp.png";

        Debug.Log(path);
       
        // Write file
        File.WriteAllBytes(path, bytes);

        return path;
    }

    /// <summary>
    /// Writes the same centred band that prepareScreenshot shows. With 1080x1920: height = 810 and
    /// y = (1920 - 810) / 2 = 555 by integer division, then floored.
    /// </summary>
    private string writeScreenshotToFile()
    {
        int x = 0;
        int width = Screen.width;
        int height = Mathf.FloorToInt(Screen.width * 0.75f);
        int y = Mathf.FloorToInt((Screen.height - height) / 2);

        //Create smaller texture from big texture
        Texture2D smallImage = new Texture2D(width, height, TextureFormat.ARGB32, false);
        smallImage.SetPixels(0, 0, width, height, screenshotTexture.GetPixels(x, y, width, height));
        smallImage.Apply();

        // Encode texture into PNG
        byte[] bytes = smallImage.EncodeToPNG();
        Destroy(smallImage);

        //Write to file
        string path = Application.persistentDataPath + "/jj_highscore.png";

        // Write file
        File.WriteAllBytes(path, bytes);

        return path;
    }
}
