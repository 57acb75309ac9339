/*
 * Stand-in for the game's web services (server time, cloud backup and restore, scores), on
 * 127.0.0.1. Port: first argument, default 8765. Everything is kept in memory while it runs.
 *   GET  /index.php?index=get_time       -> Unix seconds
 *   POST /service/prison_backup.php      userID, data -> "Done"
 *   POST /service/prison_restore.php     userID -> {status, date, player_data: {data}}
 *   POST /service/prison_post.php        userID, name, authen_type, score -> "Done"
 *   POST /service/prison_get.php         userID -> {list_player: [...], current_player: {...}}
 */
using System.Net;
using System.Text.Json;
using System.Web;

var port = args.Length > 0 ? args[0] : "8765";
var backups = new Dictionary<string, (string data, DateTime date)>();
var scores = new Dictionary<string, (string name, double score)>();
var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"server on 127.0.0.1:{port}");

while (true)
{
    var context = listener.GetContext();
    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
    var form = HttpUtility.ParseQueryString(body);
    string user = form["userID"] ?? "";
    object answer;
    lock (backups)
        switch (context.Request.Url!.AbsolutePath)
        {
            case "/index.php":
                answer = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
                break;
            case "/service/prison_backup.php":
                backups[user] = (form["data"] ?? "", DateTime.Now);
                answer = "Done";
                break;
            case "/service/prison_restore.php":
                answer = backups.TryGetValue(user, out var backup)
                    ? new { status = "ok", date = backup.date.ToString("yyyy-MM-dd HH:mm:ss"), player_data = new { data = backup.data } }
                    : new { status = "fail" };
                break;
            case "/service/prison_post.php":
                scores[user] = (form["name"] ?? "", double.Parse(form["score"] ?? "0"));
                answer = "Done";
                break;
            case "/service/prison_get.php":
                var ranked = scores.OrderByDescending(s => s.Value.score).Select((s, i) => new
                    { userID = s.Key, name = s.Value.name, score = s.Value.score, position = i + 1, country = "" }).ToList();
                answer = new { list_player = ranked, current_player = (object?)ranked.FirstOrDefault(r => r.userID == user) ?? new { score = 0, position = 0, country = "" } };
                break;
            default:
                context.Response.StatusCode = 404;
                answer = "not found";
                break;
        }
    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(answer as string ?? JsonSerializer.Serialize(answer));
    context.Response.OutputStream.Write(bytes);
    context.Response.Close();
}
