// Stand-in for BestHTTP's Cookie: one name=value pair that a request sends, with where it applies.
namespace BestHTTP.Cookies
{
    public sealed class Cookie
    {
        public Cookie(string name, string value)
            : this(name, value, "/", string.Empty)
        {
        }

        public Cookie(string name, string value, string path, string domain)
        {
            Name = name;
            Value = value;
            Path = path;
            Domain = domain;
        }

        public string Name { get; private set; }

        public string Value { get; private set; }

        public string Path { get; private set; }

        public string Domain { get; private set; }

        public override string ToString()
        {
            return Name + "=" + Value;
        }
    }
}
