// Stand-in for MaterialUI's snackbar animator (MaterialUI.SnackbarAnimator): the component on a shown
// snackbar's object, which the scripts find and destroy. Nothing is animated here.
using UnityEngine;

namespace MaterialUI
{
    public class SnackbarAnimator : MonoBehaviour
    {
    }
}
