/*
 * Reads the JPEG at Path with ExifLib on Start and logs its EXIF orientation next to
 * ApplicationConfig's mapping of it.
 */
using System.IO;
using ExifLib;
using UnityEngine;
using SELVEVIK.Static;

public class TestRotate : MonoBehaviour
{
    public string Path;
    
    void Start()
    {
        // An empty or missing path makes ReadAllBytes throw here.
        var data = File.ReadAllBytes(Path);

        var jpegInfo = JpegInfo.ReadJpeg(data, "img");

        Debug.Log(jpegInfo.Orientation + " : " + ApplicationConfig.GetExifOrinantation(jpegInfo.Orientation));
    }

    void Update()
    {

    }
}
