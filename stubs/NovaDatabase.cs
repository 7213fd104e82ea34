// Replaces the outside library Nova.Database (correction databases of a full screen and of
// cabinets) with a plain text file format of its own, read and written for real:
//
//   Type=FULLSCREEN | ACCESSDB    first line; FULLSCREEN is a full-screen source, ACCESSDB a cabinet database
//   Password=<text>               must equal the password the program passes, or loading fails
//   Description=<text>
//   PixelCols=<n>                 screen width in pixels
//   PixelRows=<n>                 screen height in pixels
//   CoefsPerPixel=<k>             FULLSCREEN: coefficients (0..65535) per pixel
//   CabinetCount=<n>, IsFull=<HasData|NoData>   ACCESSDB: written by WriteScreenInfo
//   FULLSCREEN then holds PixelRows lines (top to bottom) of PixelCols*k numbers split by blanks
//   (left to right, k a pixel). ACCESSDB holds one block a cabinet:
//   Cabinet=<name>, Cols=<n>, Rows=<n>, Time=<yyyy-MM-dd HH:mm:ss>, Description=<text>,
//   Zone=<begCol> <begRow> <endCol> <endRow>, Coefs=<numbers as above, empty until written>
//
// The file type is taken from the extension (.db, .mdb, .mdf, .edb). A cabinet database is saved
// after every change.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Nova.Database
{
    public enum EnumFileType { DB, MDB, MDF, EDB, Unknown }

    public enum AccessDatabaseType { ACCESSDB, FULLSCREEN }

    public enum IsFull { NoData, HasData }

    public enum DBOperationType { SUCCESS, FILENOTEXIST, PASSWORDERROR, DATAERROR }

    public enum CabinetDBOperateResType
    {
        SUCCESS, CONDRECORDHASDATA, CONDRECORDISNULL, FILEEXIST, FILENOTEXIST, PASSWORDERROR,
        DATAERROR, FILEERROR, NOTOPEN, NORECORD
    }

    public static class FileProperty
    {
        public static EnumFileType IsAllowedExtension(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".db": return EnumFileType.DB;
                case ".mdb": return EnumFileType.MDB;
                case ".mdf": return EnumFileType.MDF;
                case ".edb": return EnumFileType.EDB;
                default: return EnumFileType.Unknown;
            }
        }
    }

    public class ZoneBaseInfo
    {
        public string AreaID { get; set; }
        public int BegPixCol { get; set; }
        public int BegPixRow { get; set; }
        public int EndPixCol { get; set; }
        public int EndPixRow { get; set; }
    }

    public class CoefsZoneInfo
    {
        public ushort[] Coefficients { get; set; }
    }

    /// <summary>Header lines "key=value" of a database file, and the lines after them.</summary>
    internal static class DbText
    {
        public static Dictionary<string, string> ReadHeader(IEnumerable<string> lines, out List<string> rest)
        {
            var head = new Dictionary<string, string>();
            rest = new List<string>();
            foreach (string line in lines)
            {
                int eq = line.IndexOf('=');
                if (rest.Count == 0 && eq > 0 && !line.StartsWith("Cabinet="))
                    head[line.Substring(0, eq)] = line.Substring(eq + 1);
                else
                    rest.Add(line);
            }
            return head;
        }

        public static ushort[] Numbers(string text)
        {
            return text.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => ushort.Parse(s, CultureInfo.InvariantCulture)).ToArray();
        }
    }

    /// <summary>Reads a full-screen source database.</summary>
    public class FullScreenAccessor
    {
        private string _path;
        private int _pixelCols;
        private int _pixelRows;
        private int _coefsPerPixel;

        public DBOperationType LoadDatabase(string path, string password, out string description, out long pixelCols, out long pixelRows)
        {
            description = null;
            pixelCols = pixelRows = 0;
            if (!File.Exists(path))
            {
                return DBOperationType.FILENOTEXIST;
            }
            List<string> data;
            var head = DbText.ReadHeader(File.ReadLines(path).TakeWhile(l => l.Contains('=')), out data);
            string type, pwd, cols, rows, k;
            int c, r, n;
            if (!head.TryGetValue("Type", out type) || type != "FULLSCREEN" || !head.TryGetValue("PixelCols", out cols)
                || !head.TryGetValue("PixelRows", out rows) || !head.TryGetValue("CoefsPerPixel", out k)
                || !int.TryParse(cols, out c) || !int.TryParse(rows, out r) || !int.TryParse(k, out n) || c <= 0 || r <= 0 || n <= 0)
            {
                return DBOperationType.DATAERROR;
            }
            if (!head.TryGetValue("Password", out pwd) || pwd != password)
            {
                return DBOperationType.PASSWORDERROR;
            }
            head.TryGetValue("Description", out description);
            _path = path;
            _pixelCols = c;
            _pixelRows = r;
            _coefsPerPixel = n;
            pixelCols = c;
            pixelRows = r;
            return DBOperationType.SUCCESS;
        }

        /// <summary>
        /// The zone's coefficients, row by row; a zone off the screen or a damaged or missing line
        /// in it gives DATAERROR. This format keeps no back points, so the list stays empty.
        /// </summary>
        public DBOperationType ReadCoficientsEx(ZoneBaseInfo zone, out CoefsZoneInfo coefs, out List<Point> backPointList)
        {
            coefs = null;
            backPointList = new List<Point>();
            if (_path == null || zone.BegPixCol < 0 || zone.BegPixRow < 0 || zone.EndPixCol >= _pixelCols
                || zone.EndPixRow >= _pixelRows || zone.BegPixCol > zone.EndPixCol || zone.BegPixRow > zone.EndPixRow)
            {
                return DBOperationType.DATAERROR;
            }
            int k = _coefsPerPixel;
            int width = (zone.EndPixCol - zone.BegPixCol + 1) * k;
            var result = new ushort[width * (zone.EndPixRow - zone.BegPixRow + 1)];
            try
            {
                var lines = File.ReadLines(_path).SkipWhile(l => l.Contains('=')).Skip(zone.BegPixRow)
                    .Take(zone.EndPixRow - zone.BegPixRow + 1).ToList();
                if (lines.Count != zone.EndPixRow - zone.BegPixRow + 1)
                {
                    return DBOperationType.DATAERROR;
                }
                for (int i = 0; i < lines.Count; i++)
                {
                    ushort[] row = DbText.Numbers(lines[i]);
                    if (row.Length != _pixelCols * k)
                    {
                        return DBOperationType.DATAERROR;
                    }
                    Array.Copy(row, zone.BegPixCol * k, result, i * width, width);
                }
            }
            catch (Exception)
            {
                return DBOperationType.DATAERROR;
            }
            coefs = new CoefsZoneInfo { Coefficients = result };
            return DBOperationType.SUCCESS;
        }
    }

    /// <summary>Creates, loads and writes a cabinet database.</summary>
    public class CabinetScreenAccessor
    {
        public class CabinetCoefsInfo
        {
            public string CabinetName { get; set; }
            public int BegPixCol { get; set; }
            public int BegPixRow { get; set; }
            public int EndPixCol { get; set; }
            public int EndPixRow { get; set; }
            public ushort[] Coefficients { get; set; }
        }

        private class Cabinet
        {
            public string Name, Time, Description, Zone = "";
            public int Cols, Rows;
            public ushort[] Coefs;
        }

        private string _path;
        private Dictionary<string, string> _head;
        private List<Cabinet> _cabinets;

        public CabinetDBOperateResType CreatDatabase(string path, string password, string description, long pixelCols, long pixelRows, int cabinetCount, AccessDatabaseType type)
        {
            CloseDatabase();
            if (File.Exists(path))
            {
                return CabinetDBOperateResType.FILEEXIST;
            }
            _path = path;
            _head = new Dictionary<string, string>
            {
                { "Type", type.ToString() }, { "Password", password }, { "Description", description },
                { "PixelCols", pixelCols.ToString() }, { "PixelRows", pixelRows.ToString() },
                { "CabinetCount", cabinetCount.ToString() }, { "IsFull", IsFull.NoData.ToString() }
            };
            _cabinets = new List<Cabinet>();
            CabinetDBOperateResType res = Save();
            CloseDatabase();
            return res;
        }

        public CabinetDBOperateResType LoadDatabase(string path, string password, out string description, out long pixelCols, out long pixelRows, out AccessDatabaseType type)
        {
            CloseDatabase();
            description = null;
            pixelCols = pixelRows = 0;
            type = AccessDatabaseType.FULLSCREEN;
            if (!File.Exists(path))
            {
                return CabinetDBOperateResType.FILENOTEXIST;
            }
            try
            {
                List<string> rest;
                var head = DbText.ReadHeader(File.ReadAllLines(path), out rest);
                if (!Enum.TryParse(head["Type"], out type) || !long.TryParse(head["PixelCols"], out pixelCols) || !long.TryParse(head["PixelRows"], out pixelRows))
                {
                    return CabinetDBOperateResType.DATAERROR;
                }
                if (head["Password"] != password)
                {
                    return CabinetDBOperateResType.PASSWORDERROR;
                }
                head.TryGetValue("Description", out description);
                var cabinets = new List<Cabinet>();
                if (type == AccessDatabaseType.ACCESSDB)
                {
                    foreach (string line in rest)
                    {
                        int eq = line.IndexOf('=');
                        string key = line.Substring(0, eq), value = line.Substring(eq + 1);
                        if (key == "Cabinet")
                        {
                            cabinets.Add(new Cabinet { Name = value });
                        }
                        Cabinet cab = cabinets[cabinets.Count - 1];
                        switch (key)
                        {
                            case "Cols": cab.Cols = int.Parse(value); break;
                            case "Rows": cab.Rows = int.Parse(value); break;
                            case "Time": cab.Time = value; break;
                            case "Description": cab.Description = value; break;
                            case "Zone": cab.Zone = value; break;
                            case "Coefs": cab.Coefs = value.Length == 0 ? null : DbText.Numbers(value); break;
                        }
                    }
                }
                _path = path;
                _head = head;
                _cabinets = cabinets;
                return CabinetDBOperateResType.SUCCESS;
            }
            catch (Exception)
            {
                return CabinetDBOperateResType.DATAERROR;
            }
        }

        public CabinetDBOperateResType WriteScreenInfo(string description, int cabinetCount, int pixelRows, int pixelCols, IsFull isFull)
        {
            if (_path == null)
            {
                return CabinetDBOperateResType.NOTOPEN;
            }
            _head["Description"] = description;
            _head["CabinetCount"] = cabinetCount.ToString();
            _head["PixelRows"] = pixelRows.ToString();
            _head["PixelCols"] = pixelCols.ToString();
            _head["IsFull"] = isFull.ToString();
            return Save();
        }

        /// <summary>Records are kept at their own size, so the zoom ratio is always 1.</summary>
        public CabinetDBOperateResType AddNewCabinetInfo(string cabinetName, int cols, int rows, DateTime time, string description, out double zoomRatio)
        {
            zoomRatio = 1;
            if (_path == null)
            {
                return CabinetDBOperateResType.NOTOPEN;
            }
            Cabinet old = _cabinets.Find(c => c.Name == cabinetName);
            if (old != null)
            {
                return old.Coefs != null ? CabinetDBOperateResType.CONDRECORDHASDATA : CabinetDBOperateResType.CONDRECORDISNULL;
            }
            _cabinets.Add(new Cabinet { Name = cabinetName, Cols = cols, Rows = rows, Time = time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), Description = description });
            return Save();
        }

        public CabinetDBOperateResType DeleteCabinetInfo(string cabinetName)
        {
            if (_path == null)
            {
                return CabinetDBOperateResType.NOTOPEN;
            }
            return _cabinets.RemoveAll(c => c.Name == cabinetName) == 0 ? CabinetDBOperateResType.NORECORD : Save();
        }

        /// <summary>The zone must have the record's size and hold a whole number of coefficients a pixel.</summary>
        public CabinetDBOperateResType WriteCoficientEx(CabinetCoefsInfo info)
        {
            if (_path == null)
            {
                return CabinetDBOperateResType.NOTOPEN;
            }
            Cabinet cab = _cabinets.Find(c => c.Name == info.CabinetName);
            if (cab == null)
            {
                return CabinetDBOperateResType.NORECORD;
            }
            int pixels = cab.Cols * cab.Rows;
            if (info.EndPixCol - info.BegPixCol + 1 != cab.Cols || info.EndPixRow - info.BegPixRow + 1 != cab.Rows
                || info.Coefficients == null || info.Coefficients.Length == 0 || info.Coefficients.Length % pixels != 0)
            {
                return CabinetDBOperateResType.DATAERROR;
            }
            cab.Zone = string.Format("{0} {1} {2} {3}", info.BegPixCol, info.BegPixRow, info.EndPixCol, info.EndPixRow);
            cab.Coefs = (ushort[])info.Coefficients.Clone();
            return Save();
        }

        public void CloseDatabase()
        {
            _path = null;
            _head = null;
            _cabinets = null;
        }

        private CabinetDBOperateResType Save()
        {
            var text = new StringBuilder();
            text.Append("Type=").Append(_head["Type"]).Append("\n");
            foreach (var item in _head.Where(h => h.Key != "Type"))
            {
                text.Append(item.Key).Append('=').Append(item.Value).Append("\n");
            }
            foreach (Cabinet cab in _cabinets)
            {
                text.AppendFormat("Cabinet={0}\nCols={1}\nRows={2}\nTime={3}\nDescription={4}\nZone={5}\nCoefs=", cab.Name, cab.Cols, cab.Rows, cab.Time, cab.Description, cab.Zone);
                text.Append(cab.Coefs == null ? "" : string.Join(" ", cab.Coefs)).Append("\n");
            }
            try
            {
                File.WriteAllText(_path, text.ToString());
                return CabinetDBOperateResType.SUCCESS;
            }
            catch (Exception)
            {
                return CabinetDBOperateResType.FILEERROR;
            }
        }
    }
}
