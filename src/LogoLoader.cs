/*
 * Shows a splash screen. A coroutine reads a logo PNG and a background PNG from StreamingAssets
 * and sets them on two UI images. It waits three seconds if a logo loaded, then switches to the
 * game canvas. A finished touch in Update ends the wait early, and both paths go through
 * NextScene, which acts only once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using Object = UnityEngine.Object;

public class LogoLoader : MonoBehaviour
{
    public GameObject gameCanavas;
    public Image image;
    public Image background;
    public Sprite logoSprite;
    public Texture2D texture;
    public Texture2D textureFone;
    /// <summary>
    /// Set by NextScene so the switch happens only once, even when several touches end in the same
    /// frame.
    /// </summary>
    bool skip = false;

    void Start()
    {
        StartCoroutine(LoadImage());
    }

    private void Update()
    {
        if (Input.touchCount > 0)
        {
            foreach (var touch in Input.touches)
            {
                if (touch.phase == TouchPhase.Ended)
                {
                    NextScene();
                }
            }
        }
    }

    IEnumerator LoadImage()
    {
        Debug.Log("start corutine");
        string fileName = "prov.png";
        string backgroundFileName = "prov_back.png";

        string path = Path.Combine(Application.streamingAssetsPath, fileName);
        string backgroundPath = Path.Combine(Application.streamingAssetsPath, backgroundFileName);

        // platforms such as android require UnityWebRequest or WWW to read from StreamingAssets folder
        if (path.Contains("://") || path.Contains(":///"))
        {
            WWW www = new WWW(path);
            while (!www.isDone) ;
            if (string.IsNullOrEmpty(www.error))
            {
                texture = www.texture;
            }
            WWW wwwBackground = new WWW(backgroundPath);
            while (!wwwBackground.isDone) ;
            if (string.IsNullOrEmpty(wwwBackground.error))
            {
                // The 100×100 size is only a starting point, because LoadImageIntoTexture and
                // LoadImage resize the texture to the image.
                textureFone = new Texture2D(100, 100);
                wwwBackground.LoadImageIntoTexture(textureFone);
            }
        }
        // platforms other than android
        else
        {
            // A missing file leaves the texture field with its previous value, and the matching
            // image is then set only if that value is not null.
            if (File.Exists(path))
            {
                byte[] imgData = File.ReadAllBytes(path);
                texture = new Texture2D(100, 100);
                texture.LoadImage(imgData);
            }
            if (File.Exists(backgroundPath))
            {
                byte[] imgData = File.ReadAllBytes(backgroundPath);
                textureFone = new Texture2D(100, 100);
                textureFone.LoadImage(imgData);
            }
        }

        if (textureFone != null)
        {
            // The sprite covers the whole texture, with its pivot at the centre.
            Sprite sprite = Sprite.Create(textureFone, new Rect(0, 0, textureFone.width, textureFone.height), new Vector2(0.5f, 0.5f));
            background.sprite = sprite;
        }

        if (texture != null)
        {
            Debug.Log("Load logo imgData != null");
            texture.filterMode = FilterMode.Trilinear;

            texture.wrapMode = TextureWrapMode.Clamp;
            texture.anisoLevel = 9;
            // Compress(true) requests high-quality compression, and Apply then uploads the changed
            // texture to the GPU.
            texture.Compress(true);
            texture.Apply();

            // Uses 100 pixels per unit. SetNativeSize then sizes the Image to the sprite's pixel
            // size, and preserveAspect keeps the ratio.
            logoSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
            image.sprite = logoSprite;
            image.preserveAspect = true;
            image.SetNativeSize();
            // Only a loaded logo gets the three-second hold; without one the splash moves on at
            // once.
            yield return new WaitForSeconds(3);
        }
        else
        {
            Debug.Log("imgData == null");
        }

        NextScene();
    }

    private void NextScene()
    {
        // Deactivating this object also stops the coroutine, so a touch during the wait ends the
        // splash with no second call afterwards.
        if (!skip)
        {
            skip = true;
            gameCanavas.SetActive(true);
            gameObject.SetActive(false);
        }
    }
}
