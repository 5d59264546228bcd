/*
 * Common popup content: title, description, background-click and close-button flags, options,
 * links and callbacks. Links hold (text_id, url) pairs, while OnLinkClicked receives (url, id) in
 * reverse order.
 */
using System;
using System.Collections.Generic;

namespace SELVEVIK.Data
{
    public abstract class PopupDataBase
    {
        public string Title;
        public string Description;
        public bool CanClickOnBackground;
        public virtual List<PopupOptionBase> Options { get; set; } = new();
        public Action<(string url, string id)> OnLinkClicked { get; set; }
        public List<(string text_id, string url)> Links { get; set; } = new();
        public Action OnExit { get; set; }
        public bool HasCloseButton = true;
    }
}
