// Stand-in for the Play Games services: sign-in always succeeds; achievements and leaderboard
// scores are kept in a small file (PLAY_GAMES_FILE, else ./playgames.txt) so that a later start
// finds them. Callbacks arrive on a later frame; the "UI" calls print what is held.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance { get; private set; }
        bool conectado;

        /// <summary>
        /// The configuration is ignored.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { Instance = new PlayGamesPlatform(); }

        public static PlayGamesPlatform Activate()
        {
            if (Instance == null) Instance = new PlayGamesPlatform();
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get { return conectado; } }

        public void Authenticate(Action<bool> callback)
        {
            Engine.Later(() =>
            {
                conectado = true;
                Console.WriteLine("Play Games: sesión iniciada como " + Environment.UserName);
                callback(true);
            });
        }

        public void SignOut() { conectado = false; }

        static string Archivo() { return Environment.GetEnvironmentVariable("PLAY_GAMES_FILE") ?? "playgames.txt"; }

        // Each line: "achievement <id>", "steps <id> <n>" or "score <board> <value>".
        static List<string[]> Leer()
        {
            return File.Exists(Archivo()) ? File.ReadAllLines(Archivo()).Select(l => l.Split(' ')).ToList() : new List<string[]>();
        }

        static void Escribir(List<string[]> lineas) { File.WriteAllLines(Archivo(), lineas.Select(l => string.Join(" ", l))); }

        static string[] Buscar(List<string[]> lineas, string tipo, string id) { return lineas.FirstOrDefault(l => l[0] == tipo && l[1] == id); }

        public Achievement GetAchievement(string achievementId)
        {
            return new Achievement { Id = achievementId, IsUnlocked = Buscar(Leer(), "achievement", achievementId) != null };
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            var lineas = Leer();
            if (progress >= 100.0 && Buscar(lineas, "achievement", achievementID) == null)
            {
                lineas.Add(new[] { "achievement", achievementID });
                Escribir(lineas);
            }
            Engine.Later(() => callback(true));
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            // Steps add up in the file but never unlock anything, since GetAchievement reads only
            // achievement lines; the real service unlocks an incremental achievement once its
            // total steps are reached.
            Anotar("steps", achievementID, steps, (guardado, nuevo) => guardado + nuevo, callback);
        }

        /// <summary>A board keeps the player's best score.</summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Anotar("score", board, score, Math.Max, callback);
        }

        // Adds the line, or combines the new value with the stored one; the answer comes later.
        static void Anotar(string tipo, string id, long valor, Func<long, long, long> combinar, Action<bool> callback)
        {
            var lineas = Leer();
            var linea = Buscar(lineas, tipo, id);
            if (linea == null) lineas.Add(new[] { tipo, id, valor.ToString() });
            else linea[2] = combinar(long.Parse(linea[2]), valor).ToString();
            Escribir(lineas);
            Engine.Later(() => callback(true));
        }

        /// <summary>
        /// start, rowCount, collection and timeSpan are ignored. The stored best comes back as the
        /// player's score with rank 1, or "0" with rank 0 when no score is stored.
        /// </summary>
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
                               LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            var linea = Buscar(Leer(), "score", leaderboardId);
            var datos = new LeaderboardScoreData { PlayerScore = new Puntaje(linea == null ? "0" : linea[2], linea == null ? 0 : 1) };
            Engine.Later(() => callback(datos));
        }

        /// <summary>
        /// Only prints the unlocked ids, where the real call opens the achievements screen.
        /// </summary>
        public void ShowAchievementsUI()
        {
            Console.WriteLine("Play Games logros: " + string.Join(", ", Leer().Where(l => l[0] == "achievement").Select(l => l[1])));
        }

        public void ShowLeaderboardUI() { ShowLeaderboardUI(null); }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            var tablas = Leer().Where(l => l[0] == "score" && (leaderboardId == null || l[1] == leaderboardId)).ToList();
            foreach (var l in tablas) Console.WriteLine("Play Games tabla " + l[1] + ": #1 " + Environment.UserName + " " + l[2]);
            if (tablas.Count == 0) Console.WriteLine("Play Games tabla " + (leaderboardId ?? "") + ": sin puntajes");
        }

        class Puntaje : IScore
        {
            public Puntaje(string valor, int puesto) { formattedValue = valor; rank = puesto; }
            public string formattedValue { get; private set; }
            public int rank { get; private set; }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
        }
    }

    public class Achievement
    {
        public string Id { get; set; }
        public bool IsUnlocked { get; set; }
    }

    public class LeaderboardScoreData
    {
        public IScore PlayerScore { get; internal set; }
    }

    public enum LeaderboardStart { TopScores, PlayerCentered }
    public enum LeaderboardCollection { Public, Social }
    public enum LeaderboardTimeSpan { Daily, Weekly, AllTime }
}

// Namespaces that the scripts import without using a member of them.
namespace GooglePlayGames.BasicApi.SavedGame { internal class Espacio { } }
namespace GooglePlayGames.OurUtils { internal class Espacio { } }
