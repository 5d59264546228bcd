/*
 * Popup data for text input: options start empty, plus a cancel label, content type, a
 * 100-character limit, and a validator that accepts any input by default.
 */
using System;
using System.Collections.Generic;

namespace SELVEVIK.Data
{
    [Serializable]
    public class InputPopupData : PopupDataBase
    {
        public override List<PopupOptionBase> Options { get; set; } = new();
        public string CancelText { get; set; }

        public ContentType ContentType { get; set; } = ContentType.Alphanumeric;
        public int CharacterLimit { get; set; } = 100;
        public Func<string, (bool success, string message)> ValidateInput { get; set; } = _ => (true, string.Empty);
    }
}
