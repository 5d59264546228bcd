/*
 * At start, builds one clickable entry for every PDF in StreamingAssets/Docs by cloning a template
 * entry under the template's parent, then filters those entries by file name. SearchFile shows
 * every entry when the search box is empty. Otherwise it shows only entries whose name contains
 * the text, matched case-sensitively.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class DocListManager : MonoBehaviour
{
    public GameObject PrefabGameObject;
    public List<FileEntry> EntryList;
    public InputField SearchText;
    // Start is called before the first frame update
    void Start()
    {
        // Directory.GetFiles throws if the Docs folder is missing, which ends Start before any
        // entry is made.
        string[] files = Directory.GetFiles(Application.streamingAssetsPath+"//Docs", "*.pdf");
        for (int i = 0; i < files.Length; i++)
        {
            GameObject newFile = Instantiate(PrefabGameObject, PrefabGameObject.transform.parent);

            FileEntry fileEntry = newFile.GetComponent<FileEntry>();
            fileEntry.FileName.text = Path.GetFileNameWithoutExtension(files[i]);
            fileEntry.Path = files[i];
            // Clones are activated explicitly, so the template itself can stay hidden.
            newFile.SetActive(true);
            EntryList.Add(fileEntry);
        }
    }

    public void SearchFile()
    {
        if (SearchText.text == "")
        {
            foreach (var item in EntryList)
            {
                item.gameObject.SetActive(true);
            }
        }
        else
        {
            foreach (var item in EntryList)
            {
                if (item.FileName.text.Contains(SearchText.text))
                {
                    item.gameObject.SetActive(true);
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }
        }
       
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
