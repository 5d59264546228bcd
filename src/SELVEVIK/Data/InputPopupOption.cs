/*
 * Popup option whose click callback takes a string, set at construction and replaceable later.
 */
using System;

namespace SELVEVIK.Data
{
    public class InputPopupOption : PopupOptionBase
    {
        public InputPopupOption(string option, Action<string> onClick)
        {
            Option = option;
            OnClick = onClick;
        }

        public Action<string> OnClick { get; set; }
    }
}
