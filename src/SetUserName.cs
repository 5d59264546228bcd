using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the active user's full name, falling back to a Text on the same object.
/// </summary>
public class SetUserName : MonoBehaviour
{
    public Text UserNameText;
    // Start is called before the first frame update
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
