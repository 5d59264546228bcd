using SELVEVIK;
using SELVEVIK.RuntimeManagment.Managers;
using UnityEngine;
namespace SELVEVIK
{
    /// <summary>
    /// Responsible for stopping animations initialized by default (legacy behaviour) when init a scene  
    /// </summary>
    public class StopAnimaiton : MonoBehaviour
    {
        public void Stop()
        {
            // Does nothing until UI data and a main model exist.
            if (UIDataUIManager.Instance.UIData == null || UIDataUIManager.Instance.UIData.SceneData.MainModel == null)
                return;

            Animation animation = UIDataUIManager.Instance.UIData.SceneData.MainModel.GetComponent<Animation>();

            if (animation != null)
                animation.enabled = false;
        }
    }
}
