// Stand-in for the original web site (the server side that is not in the first commit):
// a small OData v2 Atom catalogue in place of the public film catalogue, read from Catalog.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Calneren.Server
{
    /// <summary>The catalogue's Atom feeds: Genres, and a genre's Titles, in pages with a next link.</summary>
    public static class Catalog
    {
        /// <summary>Entries in one page of a feed.</summary>
        public const int PageSize = 5;

        private static readonly XNamespace A = "http://www.w3.org/2005/Atom";
        private static readonly XNamespace D = "http://schemas.microsoft.com/ado/2007/08/dataservices";
        private static readonly XNamespace M = D.NamespaceName + "/metadata";

        /// <summary>
        /// Returns at most pageSize items after the one keyed skipToken (from the first when null)
        /// and the key to skip to for the next page (null on the last page).
        /// </summary>
        public static (IList<T> Page, string NextSkipToken) GetPage<T>(IEnumerable<T> items, Func<T, string> key, string skipToken, int pageSize)
        {
            var list = (skipToken == null ? items : items.SkipWhile(i => key(i) != skipToken).Skip(1)).Take(pageSize + 1).ToList();
            return list.Count > pageSize ? (list.Take(pageSize).ToList(), key(list[pageSize - 1])) : (list, null);
        }

        /// <summary>
        /// Returns the feed root + path for "Genres" or "Genres('X')/Titles" (empty for an unknown genre),
        /// else null; skipToken is $skiptoken as sent ('key') or null.
        /// </summary>
        public static XElement Feed(string root, string path, string skipToken)
        {
            var match = Regex.Match(path, @"^Genres(\('(.*)'\)/Titles)?$");
            var genres = XElement.Load(Path.Combine(AppContext.BaseDirectory, "Catalog.xml")).Elements("Genre");
            var token = skipToken?.Length > 1 ? skipToken.Substring(1, skipToken.Length - 2).Replace("''", "'") : null;
            if (!match.Groups[1].Success)
            {
                return match.Success ? Build(root, "Genres", null, genres.Select(g => Entry(root, "Genre", Get(g, "Name"), new[] { Prop("Name", Get(g, "Name")) },
                    Link(D.NamespaceName + "/related/Titles", "Genres(" + Key(Get(g, "Name")) + ")/Titles")))) : null;
            }

            var name = match.Groups[2].Value.Replace("''", "'");
            var (titles, nextTitle) = GetPage(genres.Where(g => Get(g, "Name") == name).Elements("Title"), t => Get(t, "Id"), token, PageSize);
            return Build(root, "Genres(" + Key(name) + ")/Titles", nextTitle, titles.Select(t => Entry(root, "Title", Get(t, "Id"),
                new[] { "Id", "Name", "ShortName", "Rating" }.Select(n => Prop(n, Get(t, n))).Append(Prop("ReleaseYear", Get(t, "ReleaseYear"), "Edm.Int32"))
                    .Append(Prop("BoxArt", Get(t, "SmallUrl") == null ? null : Prop("SmallUrl", Get(t, "SmallUrl")), "NetflixCatalog.BoxArt")))));
        }

        /// <summary>Builds the feed root + path, with a next link when nextKey is set.</summary>
        private static XElement Build(string root, string path, string nextKey, IEnumerable<XElement> entries)
        {
            return new XElement(A + "feed", new XAttribute(XNamespace.Xml + "base", root), new XAttribute("xmlns", A.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "d", D.NamespaceName), new XAttribute(XNamespace.Xmlns + "m", M.NamespaceName),
                Head(root + path, path.Split('/').Last()), Link("self", path), entries,
                nextKey == null ? null : Link("next", root + path + "?$skiptoken=" + Key(nextKey)));
        }

        /// <summary>Builds an entry of the set type + "s" with its key, properties and an extra link.</summary>
        private static XElement Entry(string root, string type, string key, IEnumerable<XElement> properties, XElement link = null)
        {
            var self = type + "s(" + Key(key) + ")";
            return new XElement(A + "entry", Head(root + self, null), new XElement(A + "author", new XElement(A + "name")), Link("edit", self), link,
                new XElement(A + "category", new XAttribute("term", "NetflixCatalog." + type), new XAttribute("scheme", D.NamespaceName + "/scheme")),
                new XElement(A + "content", new XAttribute("type", "application/xml"), new XElement(M + "properties", properties)));
        }

        /// <summary>Builds the id, title and updated elements.</summary>
        private static XElement[] Head(string id, string title)
        {
            return new[] { new XElement(A + "id", id), new XElement(A + "title", new XAttribute("type", "text"), title), new XElement(A + "updated", DateTime.UtcNow.ToString("s") + "Z") };
        }

        /// <summary>Builds an Atom link.</summary>
        private static XElement Link(string rel, string href)
        {
            return new XElement(A + "link", new XAttribute("rel", rel), new XAttribute("href", href));
        }

        /// <summary>Builds a d: property (m:null when value is null) with an m:type when given.</summary>
        private static XElement Prop(string name, object value, string type = null)
        {
            return new XElement(D + name, value == null ? new XAttribute(M + "null", "true") : value, value == null || type == null ? null : new XAttribute(M + "type", type));
        }

        /// <summary>Reads an attribute of a data element (null when absent).</summary>
        private static string Get(XElement element, string name)
        {
            return (string)element.Attribute(name);
        }

        /// <summary>Quotes a key as an OData string literal, escaped for a URL.</summary>
        private static string Key(string value)
        {
            return "'" + Uri.EscapeDataString(value.Replace("'", "''")) + "'";
        }
    }
}
