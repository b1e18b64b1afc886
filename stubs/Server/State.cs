// In-memory state of the web API stand-in: seeded from the data file, changed by requests, and turned into the app's JSON shapes.
using System.Collections.Concurrent;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server;

public class User
{
    public int Id { get; set; }
    public string Correo { get; set; }
    public string Nombre { get; set; }
    public string Apellidos { get; set; }
    public string Area { get; set; }
    public string Puesto { get; set; }
    public string Responsabilidades { get; set; }
    public int Nivel { get; set; }
    /// <summary>Employee number; it is also the PIN that api/validar-pin accepts.</summary>
    public string NumeroEmpleado { get; set; }
    /// <summary>Relative to the API base (e.g. "img/ana.png" or "uploads/1.jpg"), absolute, or empty.</summary>
    public string Imagen { get; set; }
    public string Telefono { get; set; }
    public string Celular { get; set; }
    /// <summary>Monthly sales figures, oldest first; the last one is the current month.</summary>
    public List<Month> Meses { get; set; } = new();
    [JsonIgnore] public string NombreCompleto => $"{Nombre} {Apellidos}".Trim();
}

/// <summary>One month of sales amounts; the scorecard percentages are computed from them.</summary>
public record Month(string Mes, long Venta, long Presupuesto, long Pronostico, long AnioAnterior,
    long VentaPPF, long PresupuestoPPF, long PronosticoPPF, long AnioAnteriorPPF, int FillRate, int WMape);

/// <summary>A wall post; with IdReconocimiento set it is a recognition given to UsuarioReconocimiento.</summary>
public class Post
{
    public int Id { get; set; }
    public int IdUsuario { get; set; }
    public string Fecha { get; set; }
    public string Descripcion { get; set; }
    public string Imagen { get; set; } = "";
    public int? UsuarioReconocimiento { get; set; }
    public int? IdReconocimiento { get; set; }
    [JsonProperty("likes")] public List<int> LikedBy { get; set; } = new();
    /// <summary>When each like was given (seeded likes take the post's date).</summary>
    [JsonIgnore] public Dictionary<int, string> LikeDates { get; } = new();
}

public class Comment
{
    public int Id { get; set; }
    public int IdPublicacion { get; set; }
    public int IdUsuario { get; set; }
    public string Descripcion { get; set; }
    public string Fecha { get; set; }
}

public class Group
{
    public int Id { get; set; }
    public string Nombre { get; set; }
    public List<int> Miembros { get; set; } = new();
}

public class Score
{
    [JsonProperty("usuario")] public int UserId { get; set; }
    public int Puntos { get; set; }
    public string Fecha { get; set; }
}

/// <summary>A device registered with api/registro-dispositivo (IdUsuario as sent: the app sends the e-mail; UserId if known).</summary>
public record Device(string IdUsuario, int? UserId, string Token, string Fecha);

/// <summary>A profile change request (api/cambiodatos) or a línea de confianza message (api/lineaconfianza).</summary>
public record Note(string Usuario, string Asunto, string Mensaje, string Fecha);

public record Upload(string Path, string ContentType, byte[] Bytes);

/// <summary>A message received on fcm/send.</summary>
public class FcmMessage
{
    public long MessageId { get; set; }
    public string To { get; set; }
    public List<string> RegistrationIds { get; set; } = new();
    public string Condition { get; set; }
    public JObject Notification { get; set; }
    public JObject Data { get; set; }
    public JObject Body { get; set; }
    public string Authorization { get; set; }
}

public class State
{
    public List<User> Users { get; private set; }
    public List<Group> Groups { get; private set; }
    /// <summary>The wall, newest first.</summary>
    public List<Post> Posts { get; private set; }
    public List<Comment> Comments { get; private set; }
    public List<Score> GameScores { get; private set; }
    /// <summary>The data file's catalog sections as loaded (versiones, areas, rangos, noticias, politicas, ...).</summary>
    public JObject Data { get; private set; }
    public List<Device> Devices { get; } = new();
    public List<Note> ProfileRequests { get; } = new();
    public List<Note> TrustMessages { get; } = new();
    public List<string> Tokens { get; } = new();
    public List<FcmMessage> FcmMessages { get; } = new();
    public Dictionary<string, Upload> Uploads { get; } = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>Raised after each fcm/send, once the server has released its request lock.</summary>
    public event Action<FcmMessage> FcmReceived;
    /// <summary>Scheme, host and port of the request being served, e.g. "http://127.0.0.1:5057/".</summary>
    public string Origin { get; set; } = "http://127.0.0.1/";

    readonly ConcurrentQueue<FcmMessage> pending = new();
    int nextUpload = 1, recommendation;

    public static State Load(string file)
    {
        var data = JObject.Parse(File.ReadAllText(file));
        List<T> Take<T>(string key) => data[key]?.ToObject<List<T>>() ?? new List<T>();
        var s = new State
        {
            Data = data, Users = Take<User>("usuarios"), Groups = Take<Group>("gruposChat"),
            Posts = Take<Post>("publicaciones"), Comments = Take<Comment>("comentarios"), GameScores = Take<Score>("juego"),
        };
        foreach (var key in new[] { "usuarios", "gruposChat", "publicaciones", "comentarios", "juego" }) data.Remove(key);
        foreach (var p in s.Posts)
            foreach (var u in p.LikedBy) p.LikeDates[u] = p.Fecha;
        return s;
    }

    public static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm");

    // ---- look-ups -------------------------------------------------------------------------

    /// <summary>A user by numeric id or e-mail (case-insensitive); null when blank or unknown.</summary>
    public User Find(string key)
    {
        key = key?.Trim();
        if (string.IsNullOrEmpty(key)) return null;
        return int.TryParse(key, out var id) ? Users.FirstOrDefault(u => u.Id == id)
            : Users.FirstOrDefault(u => string.Equals(u.Correo, key, StringComparison.OrdinalIgnoreCase));
    }

    public User ById(int id) => Users.FirstOrDefault(u => u.Id == id);
    public Post FindPost(string id) => int.TryParse(id?.Trim(), out var n) ? Posts.FirstOrDefault(p => p.Id == n) : null;
    public JToken Recognition(int id) => Data["reconocimientos"]?.FirstOrDefault(r => (int?)r["id"] == id);

    /// <summary>Absolute URL for a path relative to the API base; absolute URLs and blanks pass through.</summary>
    public string Url(string path) => string.IsNullOrEmpty(path) || path.Contains("://") ? path ?? "" : Origin + ApiServer.Prefix + path;

    /// <summary>A copy of a catalog section with its image and file paths made absolute.</summary>
    public JToken Catalog(string key)
    {
        var copy = Data[key]?.DeepClone() ?? new JArray();
        foreach (var p in ((JContainer)copy).Descendants().OfType<JProperty>().ToList())
            if (p.Name is "imagen" or "archivo" or "mision_imagen" or "vision_imagen" && p.Value.Type == JTokenType.String) p.Value = Url((string)p.Value);
        return copy;
    }

    // ---- changes --------------------------------------------------------------------------

    public Post Publish(Post p)
    {
        p.Id = Posts.Select(x => x.Id).DefaultIfEmpty().Max() + 1;
        p.Fecha = Now();
        Posts.Insert(0, p);
        return p;
    }

    public Comment AddComment(Comment c)
    {
        c.Id = Comments.Select(x => x.Id).DefaultIfEmpty().Max() + 1;
        c.Fecha = Now();
        Comments.Add(c);
        return c;
    }

    public void DeletePost(Post p)
    {
        Posts.Remove(p);
        Comments.RemoveAll(c => c.IdPublicacion == p.Id);
    }

    /// <summary>Keeps an uploaded file and returns its path relative to the API base.</summary>
    public string Store(byte[] bytes, string fileName)
    {
        var type = Media.ContentType(bytes, fileName);
        var path = $"uploads/{nextUpload++}{Media.Extension(type, fileName)}";
        Uploads[path] = new Upload(path, type, bytes);
        return path;
    }

    public string NewToken()
    {
        var token = Guid.NewGuid().ToString("N");
        Tokens.Add(token);
        return token;
    }

    public JToken NextRecommendation()
    {
        var list = Data["recomendaciones"] as JArray;
        if (list == null || list.Count == 0) return null;
        return Catalog("recomendaciones")[recommendation++ % list.Count];
    }

    public void Record(FcmMessage m)
    {
        m.MessageId = 1_000_000 + FcmMessages.Count + 1;
        FcmMessages.Add(m);
        pending.Enqueue(m);
    }

    public void RaiseEvents()
    {
        while (pending.TryDequeue(out var m)) FcmReceived?.Invoke(m);
    }

    // ---- JSON shapes ----------------------------------------------------------------------

    public object WallItem(Post p, User viewer)
    {
        var a = ById(p.IdUsuario);
        var to = p.UsuarioReconocimiento is int t ? ById(t) : null;
        var rec = p.IdReconocimiento is int r ? Recognition(r) : null;
        return new
        {
            id = p.Id, idUsuario = p.IdUsuario, correo = a?.Correo, nombre = a?.NombreCompleto, imagenPerfil = Url(a?.Imagen),
            fecha = p.Fecha, descripcion = p.Descripcion, imagen = Url(p.Imagen),
            likes = p.LikedBy.Count, numeroComentarios = Comments.Count(c => c.IdPublicacion == p.Id),
            puedeDarLike = viewer != null && p.LikedBy.Contains(viewer.Id) ? "0" : "1",
            esPropietario = viewer?.Id == p.IdUsuario ? "1" : "0",
            tipo = p.IdReconocimiento == null ? "publicacion" : "reconocimiento",
            usuarioReconocimiento = to == null ? null : new { id = to.Id, nombre = to.NombreCompleto, correo = to.Correo, imagen = Url(to.Imagen) },
            reconocimiento = rec == null ? null : new { id = (int)rec["id"], nombre = (string)rec["nombre"], descripcion = (string)rec["descripcion"], imagen = Url((string)rec["imagen"]) },
        };
    }

    public object CommentItem(Comment c, User viewer)
    {
        var a = ById(c.IdUsuario);
        return new
        {
            id = c.Id, idUsuario = c.IdUsuario, idPublicacion = c.IdPublicacion, correo = a?.Correo, nombre = a?.NombreCompleto,
            imagen = Url(a?.Imagen), descripcion = c.Descripcion, fecha = c.Fecha, esPropietario = viewer?.Id == c.IdUsuario ? "1" : "0",
        };
    }

    public object LoginUser(User u) => new
    {
        id = u.Id, nombre = u.NombreCompleto, correo = u.Correo, nivel = u.Nivel, area = u.Area, imagen = Url(u.Imagen),
        numeroEmpleado = u.NumeroEmpleado, telefono = u.Telefono, celular = u.Celular,
    };

    public IEnumerable<Group> GroupsOf(User u) => Groups.Where(g => g.Miembros.Contains(u.Id));

    public object GroupItem(Group g) => new
    {
        id = g.Id, nombre = g.Nombre,
        Usuarios = g.Miembros.Select(ById).Where(u => u != null).Select(u => new { id = u.Id.ToString(), nombre = u.NombreCompleto, imagen = Url(u.Imagen) }),
    };

    public object DirectoryItem(User u) => new
    {
        id = u.Id, correo = u.Correo, area = u.Area, nombre = u.NombreCompleto, imagen = Url(u.Imagen), numeroEmpleado = u.NumeroEmpleado,
        telefono = u.Telefono, celular = u.Celular, gruposChat = GroupsOf(u).Select(g => new { id = g.Id, nombre = g.Nombre }),
    };

    public object Profile(User u)
    {
        var ranks = Catalog("rangos");
        var current = ranks.Where(r => (int)r["nivel"] <= u.Nivel).LastOrDefault() ?? ranks.FirstOrDefault();
        var area = Data["areas"]?.FirstOrDefault(a => string.Equals((string)a["nombre"], u.Area, StringComparison.OrdinalIgnoreCase));
        var now = u.Meses.LastOrDefault();
        return new
        {
            usuario = new
            {
                nombreCompleto = u.NombreCompleto, responsabilidades = u.Responsabilidades, area = u.Area, correo = u.Correo, imagen = Url(u.Imagen),
                imagenArea = Url((string)area?["imagen"]), numeroEmpleado = u.NumeroEmpleado, nivel = u.Nivel,
                gruposChat = GroupsOf(u).Select(g => new { id = g.Id, nombre = g.Nombre }), telefono = u.Telefono, celular = u.Celular,
                puesto = u.Puesto, rangoActual = current,
            },
            rangos = ranks,
            estadisticas = new
            {
                porcentajeMensual = now == null ? 0 : Pct(now.Venta, now.Presupuesto),
                porcentajeMensualPPF = now == null ? 0 : Pct(now.VentaPPF, now.PresupuestoPPF),
                porcentajeAnual = Pct(u.Meses.Sum(m => m.Venta), u.Meses.Sum(m => m.Presupuesto)),
            },
        };
    }

    public static int Pct(long part, long whole) => whole == 0 ? 0 : (int)Math.Round(part * 100.0 / whole);

    /// <summary>The month's grade: 40 % sales against budget, 20 % PPF against budget, 20 % fill rate, 20 % forecast accuracy.</summary>
    public static int Grade(Month m) => Math.Clamp((int)Math.Round(0.4 * Math.Min(Pct(m.Venta, m.Presupuesto), 120)
        + 0.2 * Math.Min(Pct(m.VentaPPF, m.PresupuestoPPF), 120) + 0.2 * m.FillRate + 0.2 * (100 - m.WMape)), 0, 100);

    static readonly string[] MonthNames = { "Enero", "Febrero", "Marzo", "Abril", "Mayo", "Junio", "Julio", "Agosto", "Septiembre", "Octubre", "Noviembre", "Diciembre" };

    public static string MonthName(string mes) =>
        DateTime.TryParseExact(mes + "-01", "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out var d) ? $"{MonthNames[d.Month - 1]} {d.Year}" : mes;

    public object ScoreCardMonth(Month m) => new
    {
        mes = m.Mes, nombreMes = MonthName(m.Mes), calificacion = Grade(m), fillRate = m.FillRate, wMape = m.WMape,
        ventaPresupuesto = Pct(m.Venta, m.Presupuesto), ventaPresupuestoPPF = Pct(m.VentaPPF, m.PresupuestoPPF),
        ventaPronostico = Pct(m.Venta, m.Pronostico), ventaPronosticoPPF = Pct(m.VentaPPF, m.PronosticoPPF),
        ventaAnioAnterior = Pct(m.Venta, m.AnioAnterior), ventaAnioAnteriorPPF = Pct(m.VentaPPF, m.AnioAnteriorPPF),
    };

    public object SalesStatistics(User u) => new
    {
        correo = u.Correo,
        meses = u.Meses.Select(m => new
        {
            mes = m.Mes, nombreMes = MonthName(m.Mes), venta = m.Venta, presupuesto = m.Presupuesto, pronostico = m.Pronostico,
            anioAnterior = m.AnioAnterior, porcentaje = Pct(m.Venta, m.Presupuesto), crecimiento = Pct(m.Venta, m.AnioAnterior) - 100,
        }),
        totalVenta = u.Meses.Sum(m => m.Venta), totalPresupuesto = u.Meses.Sum(m => m.Presupuesto),
        porcentajeAnual = Pct(u.Meses.Sum(m => m.Venta), u.Meses.Sum(m => m.Presupuesto)),
    };

    /// <summary>Users with sales figures, best current-month grade first; "nivel" is that grade.</summary>
    public object LeaderBoard() => Users.Where(u => u.Meses.Count > 0)
        .Select(u => (u, grade: Grade(u.Meses.Last()))).OrderByDescending(x => x.grade).ThenBy(x => x.u.Id)
        .Select((x, i) => new { posicion = i + 1, id = x.u.Id, correo = x.u.Correo, nombreCompleto = x.u.NombreCompleto, area = x.u.Area, imagen = Url(x.u.Imagen), nivel = x.grade });

    public object GameLeaderBoard(User viewer)
    {
        var best = GameScores.GroupBy(s => s.UserId).Select(g => (u: ById(g.Key), puntos: g.Max(s => s.Puntos)))
            .Where(x => x.u != null).OrderByDescending(x => x.puntos).ThenBy(x => x.u.Id).ToList();
        var mine = viewer == null ? -1 : best.FindIndex(x => x.u.Id == viewer.Id);
        return new
        {
            mejorPuntaje = mine < 0 ? 0 : best[mine].puntos, posicion = mine + 1,
            usuarios = best.Select((x, i) => new { posicion = i + 1, id = x.u.Id, correo = x.u.Correo, nombre = x.u.NombreCompleto, imagen = Url(x.u.Imagen), puntos = x.puntos }),
        };
    }

    /// <summary>What others did to the user's posts (likes, comments) and the recognitions the user received, newest first.</summary>
    public IEnumerable<object> Notifications(User u)
    {
        var list = new List<(string fecha, int post, User who, string text, string kind)>();
        foreach (var p in Posts)
        {
            if (p.IdUsuario == u.Id)
            {
                foreach (var l in p.LikedBy.Where(l => l != u.Id)) list.Add((p.LikeDates.GetValueOrDefault(l, p.Fecha), p.Id, ById(l), "A {usuario} le gustó tu publicación.", "like"));
                foreach (var c in Comments.Where(c => c.IdPublicacion == p.Id && c.IdUsuario != u.Id)) list.Add((c.Fecha, p.Id, ById(c.IdUsuario), "{usuario} comentó tu publicación.", "comentario"));
            }
            if (p.UsuarioReconocimiento == u.Id) list.Add((p.Fecha, p.Id, ById(p.IdUsuario), "{usuario} te dio un reconocimiento.", "reconocimiento"));
        }
        return list.Where(n => n.who != null).OrderByDescending(n => n.fecha, StringComparer.Ordinal)
            .Select(n => new { idpublicacion = n.post, fecha = n.fecha, usuario = n.who.NombreCompleto, imagen = Url(n.who.Imagen), descripcion = n.text, tipoNotificacion = n.kind });
    }
}
