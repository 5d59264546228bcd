// Stand-in for the universal deep linking plug-in (ImaginationOverflow.UniversalDeepLinking): the
// manager that raises LinkActivated when the program is opened through a link. Nothing opens the
// program through a link here; a host hands one in with DeepLinkManager.Instance.Activate(uri).
// Not the real library.
using System;

namespace ImaginationOverflow.UniversalDeepLinking
{
    /// <summary>An activated link; its text is the URI.</summary>
    public class LinkActivation
    {
        private readonly string uri;

        public LinkActivation(string uri)
        {
            this.uri = uri;
        }

        public override string ToString() => uri;
    }

    public class DeepLinkManager
    {
        public static DeepLinkManager Instance { get; } = new DeepLinkManager();

        public event Action<LinkActivation> LinkActivated;

        /// <summary>For the host: the program is opened through the link.</summary>
        public void Activate(string uri) => LinkActivated?.Invoke(new LinkActivation(uri));
    }
}
