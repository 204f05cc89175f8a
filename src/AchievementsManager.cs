/*
 * Keeps one persistent record of which achievements the player has earned, loaded from SaveManager
 * at Start, when the all-characters and all-maps conditions are also checked. Game code calls the
 * public Check methods as events happen. Each method tests its condition against the in-memory
 * dictionary, records new keys through Unlock (which also passes them to SteamAchievements when an
 * instance exists), and then has SaveManager save the dictionary. CheckRoundAchievements runs
 * several round-based checks together and saves at most once. No Check method may run before
 * Start, because the dictionary is null until then.
 */
using System.Collections.Generic;
using UnityEngine;

// Classe do Script - Nome da Classe com a mesma escrita que o script
public class AchievementsManager : MonoBehaviour
{
    public const string AC_ALL_CHARACTERS = "AC_ALL_CHARACTERS";
    public const string AC_ALL_MAPS = "AC_ALL_MAPS";

    public const string AC_ROUND_1 = "AC_ROUND_1";

    public const string AC_ROUND_10 = "AC_ROUND_10";
    public const string AC_ROUND_20 = "AC_ROUND_20";
    public const string AC_ROUND_30 = "AC_ROUND_30";

    /// <summary>
    /// Keys ending in an underscore get a number appended by their check, e.g. AC_ROUND_MAP_ with
    /// map 2 becomes "AC_ROUND_MAP_2".
    /// </summary>
    public const string AC_ROUND_MAP = "AC_ROUND_MAP_";
    public const string AC_PATHS = "AC_PATHS_";

    public const string AC_NO_RUNES = "AC_NO_RUNES";

    public const string AC_LEGEND = "AC_LEGEND";

    public const string AC_ROUND_CHAR = "AC_ROUND_CHAR_";

    public const string AC_NO_DAMAGE = "AC_NO_DAMAGE";

    public const string AC_COOP_ROUND = "AC_COOP_ROUND";
    public const string AC_COOP_REVIVE = "AC_COOP_REVIVE";

    public const string AC_CAMPFIRE = "AC_CAMPFIRE";
    public const string AC_DIRTY = "AC_DIRTY";

    /// <summary>
    /// The checks compare with ==, so an unlocked count above 3 would never grant the achievement.
    /// </summary>
    public const int charactersAvailable = 3;
    public const int mapsAvailable = 3;


    /// <summary>
    /// A key being present means unlocked; the bool values are never read.
    /// </summary>
    Dictionary<string, bool> achievements;

    public static AchievementsManager Instance;

    /// <summary>
    /// The first instance is kept across scene loads and any later copy destroys itself, so
    /// Instance always points at the surviving object.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // Later unlocks are added to this same dictionary, which is what gets passed back to
        // SalvarAchievements.
        achievements = SaveManager.Instance.GetAchievements();
    
        CheckAllCharacters();
        CheckAllMaps();
    
    }

    public void CheckAllCharacters()
    {
        if (IsUnlocked(AC_ALL_CHARACTERS)) return;

        if (SaveManager.Instance.PersonagensDesbloqueados == charactersAvailable)
        {
            Unlock(AC_ALL_CHARACTERS);
            SaveManager.Instance.SalvarAchievements(achievements, true);
        }
    }

    public void CheckAllMaps()
    {
        if (IsUnlocked(AC_ALL_MAPS)) return;

        if (SaveManager.Instance.MapasDesbloqueados == mapsAvailable)
        {
            Unlock(AC_ALL_MAPS);
            SaveManager.Instance.SalvarAchievements(achievements, true);
        }

    }
    public void CheckRoundAchievements(int currentRound, int map, int character, bool ultimateUsed, bool usingRunes, bool pathUnlocked, bool beenHit, bool coop)
    {
        // Sums the unlocks from every check so that one call saves once, or not at all when
        // nothing new was earned.
        int achIds = 0;

        achIds += CheckRoundReached(currentRound);
        achIds += CheckRoundMap(currentRound, map);
        achIds += CheckRoundChar(currentRound, character);
        achIds += CheckNoDamage(currentRound, beenHit);
        achIds += CheckNoRunes(currentRound, usingRunes);
        achIds += CheckLegend(currentRound, ultimateUsed, usingRunes, pathUnlocked);
        achIds += CheckRoundCoop(currentRound, coop);

        if(achIds > 0)
            SaveManager.Instance.SalvarAchievements(achievements, true);
    }

    /// <summary>
    /// Each branch returns, so one call unlocks at most one key; a round value of 2 grants
    /// AC_ROUND_1.
    /// </summary>
    private int CheckRoundReached(int currentRound)
    {
        if (currentRound == 2 && !IsUnlocked(AC_ROUND_1))
        {
            Unlock(AC_ROUND_1);
            return 1;
        }

        if (currentRound == 10 && !IsUnlocked(AC_ROUND_10))
        {
            Unlock(AC_ROUND_10);
            return 1;
        }

        if (currentRound == 20 && !IsUnlocked(AC_ROUND_20))
        {
            Unlock(AC_ROUND_20);
            return 1;
        }

        if (currentRound == 30 && !IsUnlocked(AC_ROUND_30))
        {
            Unlock(AC_ROUND_30);
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Only round 15 counts, and each map has its own key, so the achievement is earned separately
    /// per map.
    /// </summary>
    private int CheckRoundMap(int currentRound, int map)
    {
        if (currentRound == 15)
        {
            string mpKey = AC_ROUND_MAP + map;
            if (!IsUnlocked(mpKey))
            {
                Unlock(mpKey);
                return 1;
            }
        }
        return 0;
    }

    private int CheckRoundChar(int currentRound, int character)
    {
        if (currentRound == 15)
        {
            string chKey = AC_ROUND_CHAR + character;
            if (!IsUnlocked(chKey))
            {
                Unlock(chKey);
                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Takes effect only on the call for round 10, so the caller's beenHit must cover the whole run
    /// up to that point.
    /// </summary>
    private int CheckNoDamage(int currentRound, bool beenHit)
    {
        if (!beenHit && currentRound == 10 && !IsUnlocked(AC_NO_DAMAGE))
        {
            Unlock(AC_NO_DAMAGE);
            return 1;
        }

        return 0;
    }

    private int CheckNoRunes(int currentRound, bool usingRunes)
    {
        if (currentRound == 15 && !usingRunes && !IsUnlocked(AC_NO_RUNES))
        {
            Unlock(AC_NO_RUNES);
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Needs the same round and no-runes condition as CheckNoRunes, so a first qualifying round 15
    /// can unlock both, giving achIds 2.
    /// </summary>
    private int CheckLegend(int currentRound, bool ultimateUsed, bool usingRunes, bool pathUnlocked)
    {
        if (currentRound == 15 &&
            !usingRunes &&
            !ultimateUsed &&
            !pathUnlocked &&
            !IsUnlocked(AC_LEGEND))
        {
            Unlock(AC_LEGEND);
            return 1;
        }
        return 0;
    }
    private int CheckRoundCoop(int currentRound, bool coop)
    {
        if (coop && currentRound == 10 && !IsUnlocked(AC_COOP_ROUND))
        {
            Unlock(AC_COOP_ROUND);
            return 1;
        }

        return 0;
    }

    /// <summary>
    /// Only the not-yet-unlocked test happens here; the caller decides when all paths on the map
    /// count as done.
    /// </summary>
    public void CheckAllPaths(int map)
    {
        string path = AC_PATHS + map;

        if (!IsUnlocked(path))
        {
            Unlock(path);
            SaveManager.Instance.SalvarAchievements(achievements, true);
        }

    }

    public void CheckReviveCoop()
    {
        if (!IsUnlocked(AC_COOP_REVIVE))
        {
            Unlock(AC_COOP_REVIVE);
            SaveManager.Instance.SalvarAchievements(achievements, true);
        }
    }

    public void CheckCampfire()
    {
        if (!IsUnlocked(AC_CAMPFIRE))
        {
            Unlock(AC_CAMPFIRE);
            SaveManager.Instance.SalvarAchievements(achievements, true);
        }

    }

    public void CheckDirty()
    {
        if (!IsUnlocked(AC_DIRTY))
        {
            Unlock(AC_DIRTY);
            SaveManager.Instance.SalvarAchievements(achievements, true);
        }
        
    }

    /// <summary>
    /// Only the presence of the key matters, so a stored false value would still read as unlocked.
    /// </summary>
    private bool IsUnlocked(string key)
    {
        if (achievements.ContainsKey(key))
            return true;
        else
            return false;
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, which is why every caller tests IsUnlocked first.
    /// </summary>
    private void Unlock(string key)
    {
        achievements.Add(key, true);
        // chama o plugin steam aqui.

        if (SteamAchievements.Instance != null)
            SteamAchievements.Instance.UnlockAchievement(key);
    }
}
