/*
 * Shows the active project's name in a Text when ProjectName is set. It writes the name at Start
 * and again in any frame where the shown text differs, so a project change appears.
 */
using SELVEVIK.Static;
using UnityEngine;
using UnityEngine.UI;

namespace SELVEVIK.Tools {
    public class SetProjectText : MonoBehaviour
    {
        public Text TextFields;
        public bool ProjectName;
        // Use this for initialization
        void Start()
        {
            if (TextFields && ProjectName)
            {
                TextFields.text = ApplicationConfig.ActiveProject.ProjectName;
            }
        }

        private void Update()
        {
            if (TextFields && ProjectName && TextFields.text != ApplicationConfig.ActiveProject.ProjectName)
            {
                TextFields.text = ApplicationConfig.ActiveProject.ProjectName;

            }
        }

    }
}
