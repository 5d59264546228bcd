/*
 * Builds a clickable list of the PDF files in the Docs folder under StreamingAssets and filters it
 * by name. Start clones the template entry once per file and records each clone in EntryList.
 * SearchFile then shows or hides those same entries against the search field text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Paroxe.PdfRenderer;
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.Lists
{
    public class DocListManager : MonoBehaviour
    {
        public GameObject PrefabGameObject;
        public List<FileEntry> EntryList;
        public InputField SearchText;

        // Start is called before the first frame update
        void Start()
        {
            //Get pdf files under streamingassets

            String[] files = Directory.GetFiles(Application.streamingAssetsPath + @"//Docs", "*.pdf");


            // One entry is cloned per PDF found. Directory.GetFiles throws when the folder is
            // missing, so Start then builds no entries.
            for (int i = 0; i < files.Length; i++)
            {
                GameObject NewEntry =
                    Instantiate(PrefabGameObject, PrefabGameObject.transform.parent, false);
                FileEntry fileEntry =
                    NewEntry.GetComponent<FileEntry>();

                fileEntry.FileName.text =
                    System.IO.Path.GetFileNameWithoutExtension(files[i]);


                fileEntry.Path = files[i];

                NewEntry.SetActive(true);


                EntryList.Add(fileEntry);
            }
        }

        public void SearchFile()
        {
            if (SearchText.text == "")
            {
                foreach (FileEntry o in EntryList) o.gameObject.SetActive(true);
                return;
            }

            foreach (FileEntry fileEntry in EntryList)
            {
                // String.Contains is a case-sensitive substring match, so "manual" does not match
                // "Manual".
                if (fileEntry.FileName.text.Contains(SearchText.text)) fileEntry.gameObject.SetActive(true);
                else fileEntry.gameObject.SetActive(false);
            }
        }

        // Update is called once per frame
        void Update()
        {
            
        }
    }
}
