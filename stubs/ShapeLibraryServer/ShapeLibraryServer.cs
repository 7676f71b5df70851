// Stand-in for the ShapeChef online shape-library web API server (the real one is not available).
// It speaks the protocol of the data layer's WebApiClient (notes/external.md §6): accounts, shape libraries,
// root and sub-categories, shapes, library users, the public download catalogue and category archives.
// Basic auth, JSON or multipart ("content" field + file parts) bodies, {"Code","Message"} errors.
// Data lives in one folder: state.json (accounts and library trees) and blobs/<sha256> (icons, previews, shape data).
// A root category's archive is built when it is asked for: the category with its shapes and sub-categories, written by
// the program's own archive classes (ShapeChef.Data) as the category archive the client imports, without a password.
// Extension the real client never sends (to create the catalogue, README): POST of a library may carry "Id" and "IsPublic".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Lantevex.QuataTor.Data.ShapeLibrary.Local;
using Lantevex.QuataTor.Data.ShapeLibrary.Local.Config;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ShapeChef.Stubs
{
    public sealed class ShapeLibraryServer : IDisposable
    {
        // URL segments, the texts of the client's StringResolver.DecodeString ids (string-ids.tsv).
        public const string AccountsSegment = "accounts";          // -1594005104 "{0}accounts" (guessed, tsv: "{0}<accounts path>")
        public const string PasswordParam = "password";            // -1594005140 "?password={0}" (guessed, tsv: "?<param>={0}")
        public const string LibrariesSegment = "shapelibraries";   // -1594005168 "{0}shapelibraries" (guessed, tsv: "{0}<collection path>")
        public const string FromRevisionParam = "fromRevision";    // -1594012865 "?fromRevision={0}" (guessed, tsv: "?<version param>={0}")
        public const string IncludeRootCategories = "include=rootCategories"; // -1594012908 (guessed, tsv empty)
        public const string IncludeAll = "include=all";            // -1594012949 (guessed, tsv empty)
        public const string CategoriesSegment = "categories";      // -1594012974 "{0}/categories" (guessed, tsv: "{0}/<items>")
        public const string IconSegment = "icon";                  // -1594012985 "{0}/icon"
        public const string ScreenshotSegment = "screenshot";      // -1594013002 "{0}/screenshot"
        public const string ArchiveSegment = "archive";            // -1594013029 "{0}/archive"
        public const string ShapesSegment = "shapes";              // -1594013069 "{0}/shapes"
        public const string PreviewSegment = "preview";            // -1594013088 "{0}/preview"
        public const string DataSegment = "data";                  // -1594013098 "{0}/data"
        public const string UsersSegment = "users";                // -1594013119 "{0}/users"
        static readonly string[] Rights = { "Read", "ReadWrite", "Admin" };
        static readonly HashSet<string> Reserved = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            { "Id", "IconHash", "ScreenshotHash", "PreviewHash", "DataHash", "ShapeCount", "LastModified", "Categories", "Shapes" };

        readonly object gate = new object();
        readonly string dataDir, blobDir, statePath;
        State state;
        HttpListener listener;

        public int Port { get; private set; }
        /// <summary>Users a library may have (its admin included); one more gives MaxUsersReached.</summary>
        public int MaxUsersPerLibrary { get; set; } = 10;
        public string BaseUrl => "http://127.0.0.1:" + Port + "/";

        public ShapeLibraryServer(string dataDir)
        {
            this.dataDir = Path.GetFullPath(dataDir);
            blobDir = Path.Combine(this.dataDir, "blobs");
            statePath = Path.Combine(this.dataDir, "state.json");
            Directory.CreateDirectory(blobDir);
            state = File.Exists(statePath) ? JsonConvert.DeserializeObject<State>(File.ReadAllText(statePath)) : new State();
        }

        /// <summary>Starts listening on 127.0.0.1:port (0 picks a free port) and returns the base URL.</summary>
        public string Start(int port = 0)
        {
            if (port == 0) { var t = new TcpListener(IPAddress.Loopback, 0); t.Start(); port = ((IPEndPoint)t.LocalEndpoint).Port; t.Stop(); }
            Port = port;
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            new Thread(Loop) { IsBackground = true, Name = "ShapeLibraryServer" }.Start();
            return BaseUrl;
        }

        public void Stop() { try { listener?.Close(); } catch { } listener = null; }
        public void Dispose() => Stop();

        public static int Main(string[] args)
        {
            int port = 5123, maxUsers = 10; string data = "shapelibrary-data";
            for (int i = 0; i + 1 < args.Length; i++)
                if (args[i] == "--port") port = int.Parse(args[++i]); else if (args[i] == "--data") data = args[++i];
                else if (args[i] == "--max-users") maxUsers = int.Parse(args[++i]);
            var server = new ShapeLibraryServer(data) { MaxUsersPerLibrary = maxUsers };
            Console.WriteLine("listening on " + server.Start(port));
            var done = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            done.WaitOne();
            server.Stop();
            return 0;
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            Reply r;
            try
            {
                var rq = ctx.Request;
                var body = new MemoryStream();
                rq.InputStream.CopyTo(body);
                lock (gate) r = Handle(rq.HttpMethod, rq.RawUrl, rq.Headers["Authorization"], rq.ContentType, body.ToArray());
            }
            catch (ApiError e) { r = e.ToReply(); }
            catch (Exception e) { r = new ApiError(500, "InternalError", e.Message).ToReply(); }
            try
            {
                ctx.Response.StatusCode = r.Status;
                ctx.Response.ContentType = r.Type;
                ctx.Response.ContentLength64 = r.Body.Length;
                ctx.Response.OutputStream.Write(r.Body, 0, r.Body.Length);
                ctx.Response.Close();
            }
            catch { }
        }

        // ---------------------------------------------------------------- routing

        Reply Handle(string method, string rawUrl, string authorization, string contentType, byte[] body)
        {
            int q = rawUrl.IndexOf('?');
            var query = q < 0 ? new string[0] : rawUrl.Substring(q + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
            var seg = (q < 0 ? rawUrl : rawUrl.Substring(0, q)).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(Uri.UnescapeDataString).ToArray();
            var user = Authenticate(authorization);
            bool get = method == "GET", post = method == "POST", delete = method == "DELETE";
            if (seg.Length == 0) throw NotFound("ResourceNotFound", "No resource at " + rawUrl);

            if (seg[0] == AccountsSegment && seg.Length == 1 && post) return CreateAccount(Body(contentType, body).Json);
            if (seg[0] == AccountsSegment && seg.Length == 2 && get) return CheckAccount(seg[1], Param(query, PasswordParam));
            if (seg[0] == AccountsSegment && seg.Length <= 2) throw NotAllowed();
            if (seg[0] != LibrariesSegment) throw NotFound("ResourceNotFound", "No resource at " + rawUrl);

            if (seg.Length == 1)
            {
                if (post) return AddLibrary(Body(contentType, body).Json, user);
                if (get) { var u = RequireUser(user); return Json(state.Libraries.Values.Where(l => RightsOf(l, u, false) != null).Select(l => new { l.Id, l.Name }).ToList()); }
                throw NotAllowed();
            }
            if (!state.Libraries.TryGetValue(seg[1], out var lib)) throw NotFound("ShapeLibraryNotFound", "Shape library not found.");
            if (seg.Length == 2)
            {
                if (get) return Json(LibraryJson(lib, user, query));
                Require(lib, user, "Admin");
                if (post)
                {
                    var json = Body(contentType, body).Json;
                    lib.Name = Str(json, "Name") ?? lib.Name;
                    if (json.GetValue("IsPublic", StringComparison.OrdinalIgnoreCase) is JToken pub) lib.IsPublic = (bool)pub;
                    Changed(lib, null);
                    return Json(LibraryJson(lib, user, query));
                }
                if (delete) { state.Libraries.Remove(lib.Id); Save(); return Empty(); }
                throw NotAllowed();
            }
            if (seg[2] == UsersSegment && seg.Length == 3)
            {
                if (!post) throw NotAllowed();
                Require(lib, user, "Admin");
                return SetUser(lib, Body(contentType, body).Json);
            }
            if (seg[2] != CategoriesSegment) throw NotFound("ResourceNotFound", "No resource at " + rawUrl);
            if (seg.Length == 3)
            {
                if (!post) throw NotAllowed();
                Require(lib, user, "ReadWrite");
                var root = new Node { Id = NewId() };
                Apply(root, Body(contentType, body));
                lib.Categories[root.Id] = root;
                Changed(lib, root);
                return Json(CategoryJson(root, true, true));
            }

            // {R}[/sub...][/categories | /shapes[/id[/icon|preview|data]] | /icon | /screenshot | /archive]
            if (!lib.Categories.TryGetValue(seg[3], out var rootNode)) throw NotFound("CategoryNotFound", "Category not found.");
            Node node = rootNode, parent = null;
            int i = 4;
            var keywords = new[] { CategoriesSegment, ShapesSegment, IconSegment, ScreenshotSegment, ArchiveSegment };
            for (; i < seg.Length && !keywords.Contains(seg[i]); i++)
            {
                parent = node;
                if (!node.Categories.TryGetValue(seg[i], out node)) throw NotFound("CategoryNotFound", "Category not found.");
            }
            var tail = seg.Skip(i).ToArray();
            Require(lib, user, get ? "Read" : "ReadWrite");
            if (tail.Length == 0)
            {
                if (get) return Json(CategoryJson(node, parent == null, true));
                if (post) { Apply(node, Body(contentType, body)); Changed(lib, rootNode); return Json(CategoryJson(node, parent == null, true)); }
                if (delete)
                {
                    if (parent == null) lib.Categories.Remove(node.Id); else parent.Categories.Remove(node.Id);
                    Changed(lib, parent == null ? null : rootNode);
                    return Empty();
                }
                throw NotAllowed();
            }
            if (tail.Length == 1 && tail[0] == CategoriesSegment)
            {
                if (!post) throw NotAllowed();
                var sub = new Node { Id = NewId() };
                Apply(sub, Body(contentType, body));
                node.Categories[sub.Id] = sub;
                Changed(lib, rootNode);
                return Json(CategoryJson(sub, false, true));
            }
            if (tail.Length == 1 && tail[0] != ShapesSegment)
            {
                if (!get) throw NotAllowed();
                return tail[0] == ArchiveSegment ? Archive(node) : Blob(node, tail[0]);
            }
            if (tail[0] != ShapesSegment || tail.Length > 3) throw NotFound("ResourceNotFound", "No resource at " + rawUrl);
            if (tail.Length == 1)
            {
                if (!post) throw NotAllowed();
                var shape = new Node { Id = NewId() };
                Apply(shape, Body(contentType, body));
                node.Shapes[shape.Id] = shape;
                Changed(lib, rootNode);
                return Json(ShapeJson(shape));
            }
            if (!node.Shapes.TryGetValue(tail[1], out var s)) throw NotFound("ShapeNotFound", "Shape not found.");
            if (tail.Length == 3)
            {
                if (!get || tail[2] != IconSegment && tail[2] != PreviewSegment && tail[2] != DataSegment) throw NotAllowed();
                return Blob(s, tail[2]);
            }
            if (get) return Json(ShapeJson(s));
            if (post) { Apply(s, Body(contentType, body)); Changed(lib, rootNode); return Json(ShapeJson(s)); }
            if (delete) { node.Shapes.Remove(s.Id); Changed(lib, rootNode); return Empty(); }
            throw NotAllowed();
        }

        // ---------------------------------------------------------------- operations

        Reply CreateAccount(JObject json)
        {
            var account = NewAccount(Str(json, "EmailAddress"), Str(json, "Name"), Str(json, "Password"));
            Save();
            return Json(new { account.Id });
        }

        Account NewAccount(string email, string name, string password)
        {
            if (string.IsNullOrEmpty(email) || !email.Contains("@") || string.IsNullOrEmpty(password))
                throw new ApiError(400, "InvalidRequestBody", "An e-mail address and a password are required.");
            if (state.Accounts.ContainsKey(email.ToLowerInvariant())) throw new ApiError(409, "AccountExistsAlready", "An account with this e-mail address exists already.");
            var account = new Account { Id = NewId(), EmailAddress = email, Name = name ?? "", Password = password };
            state.Accounts[email.ToLowerInvariant()] = account;
            return account;
        }

        Reply CheckAccount(string email, string password)
        {
            state.Accounts.TryGetValue(email.ToLowerInvariant(), out var a);
            bool match = a != null && password != null && a.Password == password;
            return Json(new { Exists = a != null, PasswordMatch = match, Name = match ? a.Name : null, EmailAddress = match ? a.EmailAddress : null });
        }

        Reply AddLibrary(JObject json, Account user)
        {
            if (user == null)
            {
                if (Str(json, "AccountEmailAddress") == null) throw new ApiError(401, "AuthenticationFailed", "Authentication required.");
                user = NewAccount(Str(json, "AccountEmailAddress"), Str(json, "AccountName"), Str(json, "AccountPassword"));
            }
            var id = Str(json, "Id") ?? NewId();
            if (state.Libraries.ContainsKey(id)) throw new ApiError(409, "SlugExistsAlready", "A shape library with this id exists already.");
            var lib = new Library { Id = id, Name = Str(json, "Name") ?? "", IsPublic = (bool?)json.GetValue("IsPublic", StringComparison.OrdinalIgnoreCase) ?? false };
            lib.Users[user.EmailAddress.ToLowerInvariant()] = new LibraryUser { Name = user.Name, EmailAddress = user.EmailAddress, AccessRights = "Admin" };
            state.Libraries[id] = lib;
            Changed(lib, null);
            return Json(new { lib.Id });
        }

        Reply SetUser(Library lib, JObject json)
        {
            var email = Str(json, "EmailAddress");
            if (string.IsNullOrEmpty(email)) throw new ApiError(400, "InvalidRequestBody", "EmailAddress is required.");
            var rights = Str(json, "AccessRights") ?? "Read";
            var key = email.ToLowerInvariant();
            lib.Users.TryGetValue(key, out var old);
            bool remove = rights == "" || rights.Equals("None", StringComparison.OrdinalIgnoreCase);
            rights = remove ? null : Rights.FirstOrDefault(r => r.Equals(rights, StringComparison.OrdinalIgnoreCase))
                ?? throw new ApiError(400, "InvalidRequestBody", "Unknown access rights '" + rights + "'.");
            if (old != null && !remove) throw new ApiError(409, "UserExistsAlready", "This user is already a member of the shape library.");
            if (old == null && !remove && lib.Users.Count >= MaxUsersPerLibrary)
                throw new ApiError(402, "MaxUsersReached", "The maximum number of users for this shape library has been reached.");
            if (old?.AccessRights == "Admin" && rights != "Admin" && lib.Users.Values.Count(u => u.AccessRights == "Admin") == 1)
                throw new ApiError(402, "CannotDeleteLastAdmin", "The last admin of a shape library cannot be removed.");
            if (remove) lib.Users.Remove(key);
            else lib.Users[key] = new LibraryUser { EmailAddress = email, Name = Str(json, "Name") ?? old?.Name, AccessRights = rights };
            Changed(lib, null);
            return Empty();
        }

        // ---------------------------------------------------------------- entities

        object LibraryJson(Library lib, Account user, string[] query)
        {
            var rights = Require(lib, user, "Read");
            bool all = query.Any(p => p.Equals(IncludeAll, StringComparison.OrdinalIgnoreCase));
            bool roots = all || query.Any(p => p.Equals(IncludeRootCategories, StringComparison.OrdinalIgnoreCase));
            // A fromRevision request is answered with the full state (FromRevision unset), which the client syncs as a whole.
            return new
            {
                lib.Id, lib.Name, lib.Revision, lib.IsPublic, AccessRights = rights,
                Categories = roots ? lib.Categories.ToDictionary(kv => kv.Key, kv => CategoryJson(kv.Value, true, all)) : null
            };
        }

        JObject CategoryJson(Node c, bool root, bool deep)
        {
            var o = (JObject)c.Props.DeepClone();
            o.Remove("ReadPassword"); o.Remove("WritePassword");
            o["Id"] = c.Id;
            if (root)
            {
                o["IconHash"] = Hash(c, IconSegment);
                o["ScreenshotHash"] = Hash(c, ScreenshotSegment);
                o["ShapeCount"] = CountShapes(c);
                o["LastModified"] = c.LastModified;
            }
            if (deep)
            {
                o["Categories"] = new JObject(c.Categories.Values.Select(s => new JProperty(s.Id, CategoryJson(s, false, true))));
                o["Shapes"] = new JObject(c.Shapes.Values.Select(s => new JProperty(s.Id, ShapeJson(s))));
            }
            return o;
        }

        JObject ShapeJson(Node s)
        {
            var o = (JObject)s.Props.DeepClone();
            o["Id"] = s.Id;
            o["IconHash"] = Hash(s, IconSegment);
            o["PreviewHash"] = Hash(s, PreviewSegment);
            o["DataHash"] = Hash(s, DataSegment);
            return o;
        }

        static int CountShapes(Node c) => c.Shapes.Count + c.Categories.Values.Sum(CountShapes);
        static string Hash(Node n, string kind) => n.Blobs.TryGetValue(kind, out var h) ? h : "";

        void Apply(Node node, Payload p)
        {
            foreach (var prop in p.Json.Properties())
                if (!Reserved.Contains(prop.Name)) node.Props[prop.Name] = prop.Value;
            foreach (var f in p.Files)
            {
                var hash = string.Concat(SHA256.Create().ComputeHash(f.Value).Select(b => b.ToString("x2")));
                var path = Path.Combine(blobDir, hash);
                if (!File.Exists(path)) File.WriteAllBytes(path, f.Value);
                node.Blobs[f.Key] = hash;
            }
            node.LastModified = DateTime.UtcNow;
        }

        Reply Blob(Node n, string kind)
        {
            if (!n.Blobs.TryGetValue(kind, out var hash)) throw NotFound("ResourceNotFound", "No " + kind + " stored.");
            return new Reply(200, kind == DataSegment ? "application/octet-stream" : "image/png", File.ReadAllBytes(Path.Combine(blobDir, hash)));
        }

        Stream BlobStream(Node n, string kind) => n.Blobs.TryGetValue(kind, out var hash) ? new MemoryStream(File.ReadAllBytes(Path.Combine(blobDir, hash))) : null;

        // The category exported from a library archive without a password, as the client's own Export writes it.
        Reply Archive(Node root)
        {
            var dir = Path.Combine(dataDir, ArchiveSegment);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            var category = new ShapeLibraryArchive(Path.Combine(dir, "package.cfg"), null, false, ArchiveSegment).AddCategory(Str(root.Props, "Name"), "");
            Fill(category, root);
            category.Export(Path.Combine(dir, "category.zip"));
            var reply = new Reply(200, "application/zip", File.ReadAllBytes(Path.Combine(dir, "category.zip")));
            Directory.Delete(dir, true);
            return reply;
        }

        void Fill(ICategoryArchive category, Node node)
        {
            var config = new CategoryConfig(Str(node.Props, "Name"));
            JsonConvert.PopulateObject(node.Props.ToString(), config);
            category.SaveCategoryConfig(config);
            foreach (var sub in node.Categories.Values) Fill(category.AddSubCategory(Str(sub.Props, "Name")), sub);
            foreach (var s in node.Shapes.Values)
            {
                var shape = category.AddShape(Str(s.Props, "Name"));
                shape.SaveShapeConfig(s.Props.ToObject<ShapeConfig>());
                shape.SaveShapeData(BlobStream(s, DataSegment));
                shape.SaveShapeIcon(BlobStream(s, IconSegment));
                shape.SaveShapePreviewImage(BlobStream(s, PreviewSegment));
            }
        }

        // ---------------------------------------------------------------- auth, bodies, persistence

        Account Authenticate(string header)
        {
            if (string.IsNullOrEmpty(header)) return null;
            string[] up = null;
            if (header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                try { up = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim())).Split(new[] { ':' }, 2); } catch { }
            if (up == null || up.Length != 2 || !state.Accounts.TryGetValue(up[0].ToLowerInvariant(), out var a) || a.Password != up[1])
                throw new ApiError(401, "AuthenticationFailed", "Wrong e-mail address or password.");
            return a;
        }

        static Account RequireUser(Account user) => user ?? throw new ApiError(401, "AuthenticationFailed", "Authentication required.");

        static string RightsOf(Library lib, Account user, bool includePublic)
        {
            if (user != null && lib.Users.TryGetValue(user.EmailAddress.ToLowerInvariant(), out var u)) return u.AccessRights;
            return includePublic && lib.IsPublic ? "Read" : null;
        }

        static string Require(Library lib, Account user, string needed)
        {
            var rights = RightsOf(lib, user, true);
            if (rights != null && Array.IndexOf(Rights, rights) >= Array.IndexOf(Rights, needed)) return rights;
            throw user == null ? new ApiError(401, "AuthenticationFailed", "Authentication required.")
                               : new ApiError(401, "AuthorizationFailed", "Access rights '" + needed + "' are required.");
        }

        void Changed(Library lib, Node root)
        {
            lib.Revision++;
            if (root != null) root.LastModified = DateTime.UtcNow;
            Save();
        }

        void Save()
        {
            var tmp = statePath + ".tmp";
            File.WriteAllText(tmp, JsonConvert.SerializeObject(state, Formatting.Indented));
            if (File.Exists(statePath)) File.Delete(statePath);
            File.Move(tmp, statePath);
        }

        static Payload Body(string contentType, byte[] body)
        {
            var type = (contentType ?? "").Split(';')[0].Trim().ToLowerInvariant();
            var p = new Payload();
            string json;
            if (type == "multipart/form-data")
            {
                var boundary = contentType.Split(';').Select(s => s.Trim()).FirstOrDefault(s => s.StartsWith("boundary=", StringComparison.OrdinalIgnoreCase))?.Substring(9).Trim('"')
                    ?? throw new ApiError(400, "InvalidRequestBody", "Multipart boundary missing.");
                json = null;
                foreach (var (name, data) in Multipart(body, boundary))
                    if (name == "content") json = Encoding.UTF8.GetString(data);
                    else p.Files[FileKind(name)] = data;
            }
            else if (type == "application/x-www-form-urlencoded")
                json = Encoding.UTF8.GetString(body).Split('&').Select(kv => kv.Split(new[] { '=' }, 2))
                    .Where(kv => kv.Length == 2 && kv[0] == "content").Select(kv => Uri.UnescapeDataString(kv[1].Replace('+', ' '))).FirstOrDefault();
            else if (type == "application/json") json = Encoding.UTF8.GetString(body);
            else throw new ApiError(400, "ContentTypeJsonOrFormDataRequired", "The content type must be application/json or multipart/form-data.");
            try { p.Json = string.IsNullOrWhiteSpace(json) ? new JObject() : JObject.Parse(json); }
            catch (JsonException e) { throw new ApiError(400, "InvalidRequestBody", e.Message); }
            return p;
        }

        // Maps the client's file part names (Properties.Settings Icon/Screenshot/Preview/ShapeData) to stored kinds.
        static string FileKind(string name)
        {
            var n = name.ToLowerInvariant();
            return new[] { ScreenshotSegment, PreviewSegment, IconSegment }.FirstOrDefault(n.Contains) ?? DataSegment;
        }

        static IEnumerable<(string, byte[])> Multipart(byte[] body, string boundary)
        {
            var delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            int pos = IndexOf(body, delimiter, 0);
            while (pos >= 0)
            {
                int start = pos + delimiter.Length;
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-') yield break;
                int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                int next = IndexOf(body, Encoding.ASCII.GetBytes("\r\n--" + boundary), start);
                if (headerEnd < 0 || next < 0) yield break;
                var headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
                var m = System.Text.RegularExpressions.Regex.Match(headers, "(?<![a-z])name=\"([^\"]*)\"");
                var data = new byte[next - headerEnd - 4];
                Array.Copy(body, headerEnd + 4, data, 0, data.Length);
                if (m.Success) yield return (m.Groups[1].Value, data);
                pos = next + 2;
            }
        }

        static int IndexOf(byte[] hay, byte[] needle, int from)
        {
            for (int i = from; i <= hay.Length - needle.Length; i++)
            {
                int j = 0;
                while (j < needle.Length && hay[i + j] == needle[j]) j++;
                if (j == needle.Length) return i;
            }
            return -1;
        }

        static string Param(string[] query, string name) => query.Select(p => p.Split(new[] { '=' }, 2))
            .Where(kv => kv.Length == 2 && kv[0].Equals(name, StringComparison.OrdinalIgnoreCase)).Select(kv => Uri.UnescapeDataString(kv[1])).FirstOrDefault();
        static string Str(JObject o, string name) => (string)o.GetValue(name, StringComparison.OrdinalIgnoreCase);
        static string NewId() => Guid.NewGuid().ToString("N");
        static ApiError NotFound(string code, string message) => new ApiError(404, code, message);
        static ApiError NotAllowed() => new ApiError(405, "MethodNotAllowed", "Method not allowed.");
        static Reply Empty() => new Reply(200, "application/json", new byte[0]);
        static Reply Json(object o) => new Reply(200, "application/json; charset=utf-8",
            Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(o, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore })));

        // ---------------------------------------------------------------- types

        sealed class State
        {
            public Dictionary<string, Account> Accounts = new Dictionary<string, Account>();   // key: lower-case e-mail
            public Dictionary<string, Library> Libraries = new Dictionary<string, Library>();
        }
        sealed class Account { public string Id, EmailAddress, Name, Password; }
        sealed class LibraryUser { public string Name, EmailAddress, AccessRights; }
        sealed class Library
        {
            public string Id, Name;
            public int Revision;
            public bool IsPublic;
            public Dictionary<string, LibraryUser> Users = new Dictionary<string, LibraryUser>();  // key: lower-case e-mail
            public Dictionary<string, Node> Categories = new Dictionary<string, Node>();
        }
        /// <summary>A category (root or sub) or a shape: the client's own properties plus stored blobs.</summary>
        sealed class Node
        {
            public string Id;
            public JObject Props = new JObject();
            public Dictionary<string, string> Blobs = new Dictionary<string, string>();   // kind (icon, preview, ...) -> sha256
            public DateTime LastModified;
            public Dictionary<string, Node> Categories = new Dictionary<string, Node>(), Shapes = new Dictionary<string, Node>();
        }
        sealed class Payload { public JObject Json; public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>(); }
        sealed class Reply
        {
            public int Status; public string Type; public byte[] Body;
            public Reply(int status, string type, byte[] body) { Status = status; Type = type; Body = body; }
        }
        sealed class ApiError : Exception
        {
            readonly int status; readonly string code;
            public ApiError(int status, string code, string message) : base(message) { this.status = status; this.code = code; }
            public Reply ToReply() => new Reply(status, "application/json; charset=utf-8",
                Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { Code = code, Message = Message })));
        }
    }
}
