// Stand-in for the game's web server (hosts game-server.example and leaderboard.example): its PHP
// endpoints over players kept in memory, served to WWW through EngineHost.Serve.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameServer
{
    readonly List<Dictionary<string, string>> players = new List<Dictionary<string, string>>();

    /// <summary>Hook: a fresh, empty server serving both of the game's hosts.</summary>
    public static GameServer Plug()
    {
        var server = new GameServer();
        EngineHost.Serve("game-server.example", server.Answer);
        EngineHost.Serve("leaderboard.example", server.Answer);
        return server;
    }

    string Answer(string path, IDictionary<string, string> fields)
    {
        string id;
        Dictionary<string, string> player = fields.TryGetValue("id", out id) ? players.FirstOrDefault(p => p["id"] == id) : null;
        switch (path.Substring(path.LastIndexOf('/') + 1))
        {
            case "insert_ID.php":
                players.Add(new Dictionary<string, string> { { "id", (players.Count + 1).ToString() }, { "username", fields["nama"] } });
                return players.Count.ToString();
            case "update_poin.php":
            case "update_fb.php": // idFB, pic
                if (player != null) foreach (var f in fields) player[f.Key] = f.Value;
                return "";
            case "update_char.php":
                if (player != null) player["card" + fields["char"]] = fields["type"] + "|" + fields["level"] + "|" + fields["exp"];
                return "";
            case "retrieve_global.php":
            case "leaderboard_global.php":
                return Records(p => true);
            case "retrieve_fb.php": // idFB: that player's record, or nothing
                return Records(p => Get(p, "idFB") == fields["idFB"]);
        }
        return "";
    }

    /// <summary>"rank|level|poin|pic|char1|char2|char3|sa|tower|username*" for the chosen players, ranked by poin.</summary>
    string Records(System.Func<Dictionary<string, string>, bool> chosen)
    {
        return string.Concat(players.OrderByDescending(p => int.Parse(Get(p, "poin"))).Select((p, i) => !chosen(p) ? "" :
            string.Join("|", i + 1, Get(p, "level"), Get(p, "poin"), Get(p, "pic"), Get(p, "char1"), Get(p, "char2"), Get(p, "char3"),
                Get(p, "sa"), Get(p, "tower"), p["username"]) + "*"));
    }

    static string Get(Dictionary<string, string> player, string field)
    {
        string value;
        return player.TryGetValue(field, out value) ? value : field == "pic" || field == "idFB" ? "" : "0";
    }
}
