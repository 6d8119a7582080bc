// Stand-in for the music sites and the album service: the catalog that every generated page is
// made from (albums, playlists and songs per site, the chiasenhac account and the service user).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;

namespace StandIn
{
    public class Song
    {
        public string Key;      // unique within its site: entry key + "-" + position
        public string Title;
        public string Singer;
        public int Bitrate;     // kbps
    }

    public class Entry
    {
        public string Site;     // nhaccuatui, nhacso, chiasenhac or nhacvui
        public bool IsPlaylist;
        public string Key;
        public string Name;
        public string Singer;
        public DateTime Date;
        public List<Song> Songs = new List<Song>();
    }

    public class Catalog
    {
        public List<Entry> Entries = new List<Entry>();
        public string AccountUser;
        public string AccountPassword;
        public string ServiceEmail;
        public string ServicePassword;

        public static Catalog Load(string path)
        {
            var doc = new XmlDocument();
            doc.Load(path);
            var c = new Catalog();

            XmlElement account = (XmlElement)doc.SelectSingleNode("/catalog/chiasenhacAccount");
            c.AccountUser = account.GetAttribute("username");
            c.AccountPassword = account.GetAttribute("password");
            XmlElement user = (XmlElement)doc.SelectSingleNode("/catalog/serviceUser");
            c.ServiceEmail = user.GetAttribute("email");
            c.ServicePassword = user.GetAttribute("password");

            foreach (XmlElement site in doc.SelectNodes("/catalog/site"))
            {
                foreach (XmlElement e in site.SelectNodes("album|playlist"))
                {
                    var entry = new Entry();
                    entry.Site = site.GetAttribute("name");
                    entry.IsPlaylist = e.Name == "playlist";
                    entry.Key = e.GetAttribute("key");
                    entry.Name = e.GetAttribute("name").Normalize(NormalizationForm.FormC);
                    entry.Singer = e.GetAttribute("singer").Normalize(NormalizationForm.FormC);
                    entry.Date = DateTime.ParseExact(e.GetAttribute("date"), "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    int n = 1;
                    foreach (XmlElement s in e.SelectNodes("song"))
                    {
                        var song = new Song();
                        song.Key = entry.Key + "-" + n++;
                        song.Title = s.GetAttribute("title").Normalize(NormalizationForm.FormC);
                        song.Singer = s.GetAttribute("singer").Normalize(NormalizationForm.FormC);
                        song.Bitrate = int.Parse(s.GetAttribute("bitrate"));
                        entry.Songs.Add(song);
                    }
                    c.Entries.Add(entry);
                }
            }
            return c;
        }

        // Albums (or playlists) of a site whose name or singer contains the keyword, ignoring
        // case and accents, in catalog order.
        public List<Entry> Search(string site, bool playlists, string keyword)
        {
            string k = Fold(keyword.Trim());
            return Entries.Where(e => e.Site == site && e.IsPlaylist == playlists
                && (Fold(e.Name).Contains(k) || Fold(e.Singer).Contains(k))).ToList();
        }

        // The albums of a site, newest first.
        public List<Entry> Latest(string site)
        {
            return Entries.Where(e => e.Site == site && !e.IsPlaylist).OrderByDescending(e => e.Date).ToList();
        }

        public Entry Find(string site, string key)
        {
            return Entries.FirstOrDefault(e => e.Site == site && e.Key == key);
        }

        public Song FindSong(string site, string songKey, out Entry owner)
        {
            foreach (Entry e in Entries.Where(x => x.Site == site))
            {
                foreach (Song s in e.Songs)
                {
                    if (s.Key == songKey)
                    {
                        owner = e;
                        return s;
                    }
                }
            }
            owner = null;
            return null;
        }

        // Lower case without accents: "Tình Yêu" gives "tinh yeu".
        public static string Fold(string text)
        {
            var sb = new StringBuilder();
            foreach (char ch in text.Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark)
                {
                    sb.Append(ch);
                }
            }
            return sb.ToString().Replace('đ', 'd').Replace('Đ', 'D').ToLowerInvariant();
        }

        // URL word made of letters only: "Tình Yêu Màu Nắng" gives "tinh-yeu-mau-nang".
        public static string Slug(string text)
        {
            var sb = new StringBuilder();
            foreach (char ch in Fold(text))
            {
                if (ch >= 'a' && ch <= 'z')
                {
                    sb.Append(ch);
                }
                else if (sb.Length > 0 && sb[sb.Length - 1] != '-')
                {
                    sb.Append('-');
                }
            }
            return sb.ToString().Trim('-');
        }
    }
}
