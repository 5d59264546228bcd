/*
 * Writes the active user's full name into a Text once at Start, using the Text on this GameObject
 * when none is assigned; later changes aren't picked up.
 */
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.Tools {
    public class SetUserName : MonoBehaviour
    {
        public Text UserNameText;
        // Use this for initialization
        void Start()
        {
            if (!UserNameText)
            {
                UserNameText = gameObject.GetComponent<Text>();
            }
            if (UserNameText)
            {
                UserNameText.text = ApplicationConfig.ActiveUser.GetFullName(true); 
            }
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
