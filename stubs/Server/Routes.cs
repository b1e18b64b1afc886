// Routes of the web API stand-in: every call of the app's SessionManager, the files they link to, and FCM's fcm/send.
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server;

static class Routes
{
    public static void Map(WebApplication app, State s)
    {
        var api = app.MapGroup("/" + ApiServer.Prefix.TrimEnd('/'));
        MapSession(api, s);
        MapWall(api, s);
        MapUsers(api, s);
        MapCatalogs(api, s);
        MapRecords(api, s);
        MapFiles(api, s);
        app.MapPost("/fcm/send", async (HttpRequest r) => FcmSend(s, r, await Body(r)));
    }

    // ---- helpers --------------------------------------------------------------------------

    static IResult Json(object o, int status = 200) =>
        Results.Text(JsonConvert.SerializeObject(o), "application/json; charset=utf-8", Encoding.UTF8, status);

    static IResult Ok(object data) => Json(new { status = 200, data });

    static async Task<JObject> Body(HttpRequest r)
    {
        using var reader = new StreamReader(r.Body, Encoding.UTF8);
        var text = await reader.ReadToEndAsync();
        try { if (JToken.Parse(text) is JObject o) return o; }
        catch (JsonException) { }
        throw new ApiError(400, "El cuerpo de la solicitud no es un objeto JSON válido.");
    }

    /// <summary>A body field as text (trimmed); a missing required one is a 422.</summary>
    static string Field(JObject b, string key, bool required = true)
    {
        var v = (b[key] as JValue)?.Value?.ToString()?.Trim();
        if (required && string.IsNullOrEmpty(v)) throw new ApiError(422, $"Falta el campo '{key}'.");
        return string.IsNullOrEmpty(v) ? null : v;
    }

    /// <summary>A query value from the raw query string ('+' stays '+', as the app sends e-mails unescaped).</summary>
    static string Query(HttpRequest r, string name)
    {
        foreach (var part in (r.QueryString.Value ?? "").TrimStart('?').Split('&'))
        {
            var i = part.IndexOf('=');
            if ((i < 0 ? part : part[..i]).Equals(name, StringComparison.OrdinalIgnoreCase))
                return Uri.UnescapeDataString(i < 0 ? "" : part[(i + 1)..]);
        }
        return null;
    }

    static int Number(string text, int fallback, string name)
    {
        if (string.IsNullOrWhiteSpace(text)) return fallback;
        if (int.TryParse(text, out var n) && n > 0) return n;
        throw new ApiError(400, $"El parámetro '{name}' debe ser un número mayor que cero.");
    }

    /// <summary>Who is asking: the 'usuario' query value, else the 'usuario' header (id or e-mail); null if unknown.</summary>
    static User Viewer(State s, HttpRequest r) => s.Find(Query(r, "usuario") ?? r.Headers["usuario"].ToString());

    static User Need(State s, string key, int status = 422) =>
        s.Find(key) ?? throw new ApiError(status, $"El usuario '{key}' no existe.");

    static Post NeedPost(State s, string id, int status = 404) =>
        s.FindPost(id) ?? throw new ApiError(status, $"La publicación '{id}' no existe.");

    // ---- token, login, PIN, version -------------------------------------------------------

    static void MapSession(RouteGroupBuilder api, State s)
    {
        api.MapPost("token", async (HttpRequest r) =>
        {
            var b = await Body(r);
            if ((Field(b, "usuario", false) ?? Field(b, "correo", false)) == null || (Field(b, "contrasena", false) ?? Field(b, "passwd", false)) == null)
                throw new ApiError(422, "Faltan las credenciales.");
            return Json(new { token = s.NewToken(), result = (object)null, response = true, message = "OK", status = 200 });
        });

        api.MapPost("api/login", async (HttpRequest r) =>
        {
            var correo = Field(await Body(r), "correo");
            var u = correo.Contains('@') ? s.Find(correo) : null;
            if (u == null) throw new ApiError(422, "El correo no está registrado.");
            return Ok(new { usuario = s.LoginUser(u) });
        });

        api.MapPost("api/validar-pin", async (HttpRequest r) =>
        {
            var b = await Body(r);
            var correo = Field(b, "correo");
            var u = correo.Contains('@') ? s.Find(correo) : null;
            if (u == null) throw new ApiError(422, "El correo no está registrado.");
            if (Field(b, "pin", false) != u.NumeroEmpleado) throw new ApiError(422, "El PIN es incorrecto.");
            return Ok(new { valido = true, correo = u.Correo });
        });

        api.MapGet("version", () => Json(new
        {
            status = 200, androidVersion = (string)s.Data["versiones"]?["android"], iosVersion = (string)s.Data["versiones"]?["ios"],
        }));
    }

    // ---- wall: posts, recognitions, likes, comments ---------------------------------------

    static void MapWall(RouteGroupBuilder api, State s)
    {
        api.MapGet("api/publicaciones", (HttpRequest r) =>
        {
            var viewer = Viewer(s, r);
            int size = Number(Query(r, "registros"), 5, "registros"), page = Number(Query(r, "pagina"), 1, "pagina");
            var items = s.Posts.Skip((page - 1) * size).Take(size).Select(p => s.WallItem(p, viewer)).ToList();
            return Json(new { status = 200, datos = items, paginas = (s.Posts.Count + size - 1) / size });
        });

        api.MapPost("api/publicaciones", async (HttpRequest r) =>
        {
            Post p;
            User author;
            if (r.HasFormContentType)
            {
                var form = await r.ReadFormAsync();
                author = Need(s, form["idUsuario"].ToString());
                var file = form.Files["imagen"];
                byte[] bytes = null;
                if (file != null && file.Length > 0)
                {
                    using var ms = new MemoryStream();
                    await file.CopyToAsync(ms);
                    bytes = ms.ToArray();
                }
                p = new Post { IdUsuario = author.Id, Descripcion = form["descripcion"].ToString().Trim(), Imagen = bytes == null ? "" : s.Store(bytes, file.FileName) };
            }
            else
            {
                var b = await Body(r);
                author = Need(s, Field(b, "idUsuario"));
                p = new Post { IdUsuario = author.Id, Descripcion = Field(b, "descripcion", false) ?? "", Imagen = Field(b, "imagen", false) ?? "" };
                var rec = Field(b, "idReconocimiento", false);
                if (rec != null)
                {
                    p.IdReconocimiento = int.TryParse(rec, out var id) && s.Recognition(id) != null ? id : throw new ApiError(422, $"El reconocimiento '{rec}' no existe.");
                    p.UsuarioReconocimiento = Need(s, Field(b, "usuarioReconocimiento")).Id;
                }
            }
            if (p.Descripcion.Length == 0 && p.Imagen.Length == 0 && p.IdReconocimiento == null)
                throw new ApiError(422, "La publicación está vacía.");
            return Ok(s.WallItem(s.Publish(p), author));
        });

        api.MapGet("api/publicaciones/{id}", (string id, HttpRequest r) => Ok(s.WallItem(NeedPost(s, id), Viewer(s, r))));

        api.MapDelete("api/publicaciones/{id}", (string id, HttpRequest r) =>
        {
            var p = NeedPost(s, id);
            var who = Viewer(s, r);
            if (who != null && who.Id != p.IdUsuario) throw new ApiError(403, "Sólo el autor puede eliminar la publicación.");
            s.DeletePost(p);
            return Ok(new { id = p.Id });
        });

        api.MapPost("api/likes", async (HttpRequest r) =>
        {
            var b = await Body(r);
            var p = NeedPost(s, Field(b, "idPublicacion"));
            var u = Need(s, Field(b, "idUsuario"));
            // The app turns this exact plain-text answer into its error -1001.
            if (p.LikedBy.Contains(u.Id)) return Results.Text("Usuario ya dio like", "text/plain; charset=utf-8", Encoding.UTF8, 409);
            p.LikedBy.Add(u.Id);
            p.LikeDates[u.Id] = State.Now();
            return Ok(new { idPublicacion = p.Id, likes = p.LikedBy.Count });
        });

        api.MapDelete("api/likes", async (HttpRequest r) =>
        {
            var b = await Body(r);
            var p = NeedPost(s, Field(b, "idPublicacion"));
            var u = Need(s, Field(b, "idUsuario"));
            if (!p.LikedBy.Remove(u.Id)) throw new ApiError(409, "El usuario no ha dado like a esta publicación.");
            p.LikeDates.Remove(u.Id);
            return Ok(new { idPublicacion = p.Id, likes = p.LikedBy.Count });
        });

        // A bare array, as GetComments reads it.
        api.MapGet("api/comentarios", (HttpRequest r) =>
        {
            var p = NeedPost(s, Query(r, "idPublicacion"));
            var viewer = Viewer(s, r);
            return Json(s.Comments.Where(c => c.IdPublicacion == p.Id).OrderBy(c => c.Id).Select(c => s.CommentItem(c, viewer)).ToList());
        });

        api.MapPost("api/comentarios", async (HttpRequest r) =>
        {
            var b = await Body(r);
            var u = Need(s, Field(b, "idUsuario"));
            var p = NeedPost(s, Field(b, "idPublicacion"), 422);
            var c = s.AddComment(new Comment { IdPublicacion = p.Id, IdUsuario = u.Id, Descripcion = Field(b, "descripcion") });
            return Ok(s.CommentItem(c, u));
        });

        api.MapDelete("api/comentarios/{id}", (string id, HttpRequest r) =>
        {
            var c = s.Comments.FirstOrDefault(x => x.Id.ToString() == id.Trim()) ?? throw new ApiError(404, $"El comentario '{id}' no existe.");
            var who = Viewer(s, r);
            var post = s.Posts.FirstOrDefault(p => p.Id == c.IdPublicacion);
            if (who != null && who.Id != c.IdUsuario && who.Id != post?.IdUsuario)
                throw new ApiError(403, "Sólo el autor puede eliminar el comentario.");
            s.Comments.Remove(c);
            return Ok(new { id = c.Id, idPublicacion = c.IdPublicacion });
        });
    }

    // ---- users, groups, figures -----------------------------------------------------------

    static void MapUsers(RouteGroupBuilder api, State s)
    {
        api.MapGet("api/usuarios", () => Ok(new { usuarios = s.Users.Select(s.DirectoryItem).ToList() }));

        api.MapGet("api/usuarios/{email}", (string email) => Ok(s.Profile(Need(s, email, 404))));

        api.MapPatch("api/usuarios/{email}", async (string email, HttpRequest r) =>
        {
            var u = Need(s, email, 404);
            var file = r.HasFormContentType ? (await r.ReadFormAsync()).Files["imagen"] : null;
            if (file == null || file.Length == 0) throw new ApiError(422, "Falta la imagen.");
            using var ms = new MemoryStream();
            await file.CopyToAsync(ms);
            u.Imagen = s.Store(ms.ToArray(), file.FileName);
            return Ok(new { usuario = s.LoginUser(u) });
        });

        api.MapGet("api/usuarios/{email}/reconocimientos", (string email, HttpRequest r) =>
        {
            var u = Need(s, email, 404);
            var viewer = Viewer(s, r);
            return Ok(new { reconocimientos = s.Posts.Where(p => p.IdReconocimiento != null && p.UsuarioReconocimiento == u.Id).Select(p => s.WallItem(p, viewer)).ToList() });
        });

        // Routes match case-insensitively, so this serves both "gruposchat" and "gruposChat".
        api.MapGet("api/usuarios/{email}/gruposChat", (string email) => Ok(new { gruposChat = s.GroupsOf(Need(s, email, 404)).Select(s.GroupItem).ToList() }));

        api.MapGet("api/usuarios/{email}/ListaChat", (string email) =>
        {
            var u = Need(s, email, 404);
            return Ok(new { listaChat = s.Users.Where(x => x.Id != u.Id).Select(x => new { id = x.Id, nombre = x.NombreCompleto, correo = x.Correo, area = x.Area, imagen = s.Url(x.Imagen) }).ToList() });
        });

        api.MapGet("api/gruposChat", (HttpRequest r) =>
        {
            var name = Query(r, "nombre");
            var groups = s.Groups.Where(g => name == null || string.Equals(g.Nombre, name.Trim(), StringComparison.OrdinalIgnoreCase));
            return Ok(new { gruposChat = groups.Select(s.GroupItem).ToList() });
        });

        api.MapGet("api/usuarios/{email}/estadisticasVentas", (string email) => Ok(s.SalesStatistics(Need(s, email, 404))));

        api.MapGet("api/usuarios/{email}/scorecard", (string email, HttpRequest r) =>
        {
            var months = Need(s, email, 404).Meses;
            var periodo = Query(r, "periodo") ?? "meses_cerrados";
            var chosen = periodo switch
            {
                "mes_actual" => months.TakeLast(1),
                "mes_anterior" => months.SkipLast(1).TakeLast(1),
                "meses_cerrados" => months.SkipLast(1),
                _ => throw new ApiError(400, $"Periodo desconocido: '{periodo}'."),
            };
            return Ok(new { periodo, meses = chosen.Select(s.ScoreCardMonth).ToList() });
        });

        api.MapGet("api/leaderboard", () => Ok(new { usuarios = s.LeaderBoard() }));

        api.MapGet("api/juego/leaderboard", (HttpRequest r) => Ok(s.GameLeaderBoard(Viewer(s, r))));

        api.MapGet("api/notificaciones", (HttpRequest r) =>
        {
            var u = Viewer(s, r) ?? throw new ApiError(404, "Usuario desconocido.");
            return Ok(new { notificaciones = s.Notifications(u).ToList() });
        });
    }

    // ---- catalogs from the data file ------------------------------------------------------

    static void MapCatalogs(RouteGroupBuilder api, State s)
    {
        api.MapGet("api/noticias", () => Ok(new { noticias = s.Catalog("noticias") }));
        api.MapGet("api/comunicados", () => Ok(new { comunicados = s.Catalog("comunicados") }));
        api.MapGet("api/politicas", () => Ok(new { politicas = s.Catalog("politicas") }));
        api.MapGet("api/ahorro", () => Ok(new { beneficios = s.Catalog("beneficios") }));
        api.MapGet("api/legales", () => Ok(new { legales = s.Catalog("legales") }));
        api.MapGet("api/reconocimientos", () => Ok(new { resultados = s.Catalog("reconocimientos") }));
        api.MapGet("api/areas", () => Ok(new { areas = s.Catalog("areas") }));
        api.MapGet("api/filosofia", () => Ok(s.Catalog("filosofia")));
        // Flat, no envelope (RecomendationsReponse); each call gives the next tip.
        api.MapGet("api/recomendaciones/random", () => Json(s.NextRecommendation() ?? throw new ApiError(404, "No hay recomendaciones.")));
    }

    // ---- requests that are only recorded --------------------------------------------------

    static void MapRecords(RouteGroupBuilder api, State s)
    {
        api.MapPost("api/registro-dispositivo", async (HttpRequest r) =>
        {
            var b = await Body(r);
            var id = Field(b, "idUsuario");
            var d = new Device(id, s.Find(id)?.Id, Field(b, "idDispositivo"), State.Now());
            s.Devices.RemoveAll(x => x.Token == d.Token);
            s.Devices.Add(d);
            return Ok(new { idUsuario = d.IdUsuario, idDispositivo = d.Token });
        });

        api.MapPost("api/cambiodatos", async (HttpRequest r) =>
        {
            var b = await Body(r);
            s.ProfileRequests.Add(new Note(Field(b, "usuario"), null, Field(b, "mensaje"), State.Now()));
            return Ok(new { folio = s.ProfileRequests.Count });
        });

        api.MapPost("api/lineaconfianza", async (HttpRequest r) =>
        {
            var b = await Body(r);
            s.TrustMessages.Add(new Note(r.Headers["usuario"].ToString(), Field(b, "asunto", false) ?? "", Field(b, "mensaje"), State.Now()));
            return Ok(new { folio = s.TrustMessages.Count });
        });

        api.MapPost("api/juego/puntos", async (HttpRequest r) =>
        {
            var b = await Body(r);
            var u = Need(s, Field(b, "usuario"));
            var text = Field(b, "puntos");
            if (!int.TryParse(text, out var puntos) || puntos < 0) throw new ApiError(422, $"Puntos no válidos: '{text}'.");
            s.GameScores.Add(new Score { UserId = u.Id, Puntos = puntos, Fecha = State.Now() });
            return Ok(s.GameLeaderBoard(u));
        });
    }

    // ---- files the answers link to --------------------------------------------------------

    static void MapFiles(RouteGroupBuilder api, State s)
    {
        api.MapGet("img/{name}", (string name) => Results.Bytes(Media.Png(name), "image/png"));

        api.MapGet("docs/{name}", (string name) =>
        {
            var policy = s.Data["politicas"]?.FirstOrDefault(p => string.Equals((string)p["archivo"], "docs/" + name, StringComparison.OrdinalIgnoreCase));
            if (policy == null) throw new ApiError(404, $"El documento '{name}' no existe.");
            return Results.Bytes(Media.Pdf((string)policy["nombre"], (string)policy["descripcion"]), "application/pdf");
        });

        api.MapGet("uploads/{name}", (string name) =>
            s.Uploads.TryGetValue("uploads/" + name, out var f) ? Results.Bytes(f.Bytes, f.ContentType) : throw new ApiError(404, $"El archivo '{name}' no existe."));
    }

    // ---- FCM ------------------------------------------------------------------------------

    /// <summary>Checks and records a legacy FCM send; answers as FCM does (multicast shape for device tokens, message_id for topics).</summary>
    static IResult FcmSend(State s, HttpRequest r, JObject b)
    {
        var auth = r.Headers.Authorization.ToString();
        // Any non-empty value after "key=" is accepted, whereas real FCM checks the server key and
        // answers 401 for a wrong one.
        if (!auth.StartsWith("key=", StringComparison.Ordinal) || auth.Length == 4) return Results.Text("Unauthorized", "text/plain", Encoding.UTF8, 401);
        var ids = b["registration_ids"] as JArray;
        var m = new FcmMessage
        {
            To = (b["to"] as JValue)?.Value as string, Condition = (b["condition"] as JValue)?.Value as string,
            RegistrationIds = ids?.Select(t => (t as JValue)?.Value as string).ToList() ?? new List<string>(),
            Notification = b["notification"] as JObject, Data = b["data"] as JObject, Body = b, Authorization = auth,
        };
        bool hasTarget = !string.IsNullOrWhiteSpace(m.To) || !string.IsNullOrWhiteSpace(m.Condition)
            || (m.RegistrationIds.Count > 0 && m.RegistrationIds.All(t => !string.IsNullOrWhiteSpace(t)));
        if (!hasTarget || (m.Notification == null && m.Data == null) || (b["data"] != null && m.Data == null) || (b["notification"] != null && m.Notification == null))
            throw new ApiError(400, "El mensaje necesita 'to', 'registration_ids' o 'condition', y 'data' o 'notification' como objetos.");
        s.Record(m);
        if (m.To?.StartsWith("/topics/") == true || m.Condition != null) return Json(new { message_id = m.MessageId });
        var targets = m.To != null ? 1 : m.RegistrationIds.Count;
        // Every target counts as a success with failure and canonical_ids at 0, whereas real FCM
        // checks each registration token and reports unknown or invalid ones as failures, with an
        // error in their results entry.
        return Json(new
        {
            multicast_id = 5_000_000_000 + m.MessageId, success = targets, failure = 0, canonical_ids = 0,
            results = Enumerable.Range(0, targets).Select(i => new { message_id = $"0:{m.MessageId}-{i}" }),
        });
    }
}
