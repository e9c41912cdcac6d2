// Stand-in for the original web site (the server side, which this project does not hold):
// a small OData v2 Atom catalogue in place of the public film catalogue, read from Catalog.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Calneren.Server
{
    /// <summary>The catalogue's Atom feeds: Genres, and a genre's Titles, in pages of 5 with a next link.</summary>
    public static class Catalog
    {
        private static readonly XNamespace A = "http://www.w3.org/2005/Atom";
        private static readonly XNamespace D = "http://schemas.microsoft.com/ado/2007/08/dataservices";
        private static readonly XNamespace M = D.NamespaceName + "/metadata";
        private static readonly IEnumerable<XElement> genres = XElement.Load(Path.Combine(AppContext.BaseDirectory, "Catalog.xml")).Elements("Genre").ToList();

        /// <summary>Returns the feed root + path for "Genres" or "Genres('X')/Titles" (empty for an unknown genre), else null; skipToken is as sent ('key').</summary>
        public static XElement Feed(string root, string path, string skipToken)
        {
            var match = Regex.Match(path, @"^Genres(\('(.*)'\)/Titles)?$");
            if (!match.Groups[1].Success)
            {
                return match.Success ? Build(root, "Genres", null, genres.Select(g => Get(g, "Name")).Select(n => Entry(root, "Genre", n, new[] { Prop("Name", n) },
                    Link(D.NamespaceName + "/related/Titles", "Genres(" + Key(n) + ")/Titles")))) : null;
            }

            // One page: the 5 titles after the one keyed by the token, and the key to skip to when more follow.
            var name = match.Groups[2].Value.Replace("''", "'");
            var token = skipToken?.Length > 1 ? skipToken.Substring(1, skipToken.Length - 2).Replace("''", "'") : null;
            var titles = genres.Where(g => Get(g, "Name") == name).Elements("Title");
            var page = (token == null ? titles : titles.SkipWhile(t => Get(t, "Id") != token).Skip(1)).Take(6).ToList();
            return Build(root, "Genres(" + Key(name) + ")/Titles", page.Count > 5 ? Get(page[4], "Id") : null, page.Take(5).Select(t => Entry(root, "Title", Get(t, "Id"),
                new[] { "Id", "Name", "ShortName", "Rating" }.Select(n => Prop(n, Get(t, n))).Append(Prop("ReleaseYear", Get(t, "ReleaseYear"), "Edm.Int32"))
                    .Append(Prop("BoxArt", Get(t, "SmallUrl") == null ? null : Prop("SmallUrl", Get(t, "SmallUrl")), "NetflixCatalog.BoxArt")))));
        }

        /// <summary>Builds the feed root + path, with a next link when nextKey is set.</summary>
        private static XElement Build(string root, string path, string nextKey, IEnumerable<XElement> entries) =>
            new XElement(A + "feed", new XAttribute(XNamespace.Xml + "base", root), new XAttribute("xmlns", A.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "d", D.NamespaceName), new XAttribute(XNamespace.Xmlns + "m", M.NamespaceName),
                Head(root + path, path.Split('/').Last()), Link("self", path), entries,
                nextKey == null ? null : Link("next", root + path + "?$skiptoken=" + Key(nextKey)));

        /// <summary>Builds an entry of the set type + "s" with its key, properties and an extra link.</summary>
        private static XElement Entry(string root, string type, string key, IEnumerable<XElement> properties, XElement link = null)
        {
            var self = type + "s(" + Key(key) + ")";
            return new XElement(A + "entry", Head(root + self, null), new XElement(A + "author", new XElement(A + "name")), Link("edit", self), link,
                new XElement(A + "category", new XAttribute("term", "NetflixCatalog." + type), new XAttribute("scheme", D.NamespaceName + "/scheme")),
                new XElement(A + "content", new XAttribute("type", "application/xml"), new XElement(M + "properties", properties)));
        }

        /// <summary>Builds the id, title and updated elements, an Atom link, a d: property (m:null when null, m:type when given).</summary>
        private static XElement[] Head(string id, string title) =>
            new[] { new XElement(A + "id", id), new XElement(A + "title", new XAttribute("type", "text"), title), new XElement(A + "updated", DateTime.UtcNow.ToString("s") + "Z") };

        private static XElement Link(string rel, string href) => new XElement(A + "link", new XAttribute("rel", rel), new XAttribute("href", href));

        private static XElement Prop(string name, object value, string type = null) =>
            new XElement(D + name, value ?? new XAttribute(M + "null", "true"), value == null || type == null ? null : new XAttribute(M + "type", type));

        /// <summary>Reads an attribute of a data element (null when absent), and quotes a key as an OData string literal escaped for a URL.</summary>
        private static string Get(XElement element, string name) => (string)element.Attribute(name);

        private static string Key(string value) => "'" + Uri.EscapeDataString(value.Replace("'", "''")) + "'";
    }
}
