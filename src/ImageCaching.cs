using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// We use this to keep track of the assigned images to avoid downloading image over and over.
/// This class will keep track of all the placement for the image.
///
/// Any file that request download, will check here first if it exists, if not then start the process
/// </summary>
public class ImageCaching
{
    //                            FileId, ImageRef
    public static Dictionary<string, ImageEntry> Cache = new Dictionary<string, ImageEntry>();

    /// <summary>
    /// Returns an entry only while it is loading or one of its holders still shows a sprite;
    /// holders that were destroyed or are empty get pruned along the way.
    /// </summary>
    public static ImageEntry GetImageFromCache(string fileId)
    {
        ImageEntry imageRef = null;
        if (!string.IsNullOrEmpty(fileId))
        {
            if (Cache?.Count > 0)
            {
                if (Cache.TryGetValue(fileId, out imageRef))
                {
                    if (imageRef != null)
                    {
                        if (imageRef.holders.Count > 0)
                        {
                            // Walks backwards so RemoveAt does not shift the holders still to be
                            // visited.
                            for (int i = imageRef.holders.Count - 1; i >= 0; i--)
                            {
                                var imageComponent = imageRef.holders[i];
                                // A loading entry is returned at once, so the caller waits on it
                                // instead of starting a second download.
                                if (imageRef.IsLoading)
                                {
                                    return imageRef;
                                }
                                else if (imageComponent)
                                {
                                    if (imageComponent.sprite)
                                    {
                                        // The sprite comes from the holder itself, so the cached
                                        // sprite follows what is shown now.
                                        imageRef.SpriteRef = imageComponent.sprite;
                                        imageRef.isDoneLoading = true;
                                        return imageRef;
                                    }
                                    else
                                    {
                                        imageRef.holders.RemoveAt(i);
                                    }
                                }
                                else
                                {
                                    imageRef.holders.RemoveAt(i);
                                }
                            }
                        }
                        else
                        {
                            // An entry with no holders left is dropped so the next request
                            // downloads again.
                            Cache.Remove(fileId);
                        }
                    }
                    
                }
            }
        }

        return null;
    }

    /// <summary>
    /// A holder belongs to at most one entry; entries left with no holders are removed from the
    /// cache, which may include e itself if it was empty.
    /// </summary>
    public static void AddImageToHolders(ImageEntry e, UnityEngine.UI.Image holder)
    {
        //remove this holder from any previous entries
        foreach (var entry in Cache.ToList())
        {
            entry.Value.holders.RemoveAll((image) => image == holder);

            if (entry.Value.holders.Count == 0)
            {
                Cache.Remove(entry.Key);
            }
        }

        e.holders.Add(holder);
    }
}
