/*
 * Static battle rules for an insult-typing duel. Each player's special meter is clamped between
 * MIN_SPECIAL and MAX_SPECIAL, and every change is announced through onSpecialChanged. A typed
 * diss (a char array where '.' marks an empty slot) is scanned for known insults to award or
 * remove special, to block insults the opponent has already retorted with, and to compute damage.
 * The computer's offense and retort inputs are built from random rolls shaped by match number and
 * difficulty. Call LoadInsults before any matching, since Matches can only find what commonInsults
 * holds, and call ResetSpecials at the start of each battle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using DG.Tweening;
using TMPro;

public static class BattleFunctions {

    /// <summary>
    /// Raised by both meter setters after clamping. The bool is true for player one and the float
    /// is the new clamped value; it fires even when the value did not change.
    /// </summary>
    public static event Action<bool, float> onSpecialChanged;
    /// <summary>
    /// Backing fields for the meters. Writing them directly skips clamping and the event, so the
    /// rest of the class goes through P1Special and P2Special. They start at 0, below the floor,
    /// until ResetSpecials runs.
    /// </summary>
    private static float p1specialPoints = 0f;
    private static float p2specialPoints = 0f;
    /// <summary>
    /// Upper clamp for both meters.
    /// </summary>
    public const float MAX_SPECIAL = 100f;
    /// <summary>
    /// Lower clamp for both meters, and the floor that PlayFlub shrinks the meter toward.
    /// </summary>
    public const float MIN_SPECIAL = 50f;

    /// <summary>
    /// Horizontal TextPop positions for the announcing player's side; ProcessSpecial swaps them
    /// when player two acts.
    /// </summary>
    private const float P1_ANNOUNCEMENT_X = -122f;
    private const float P2_ANNOUNCEMENT_X = 122f;
    /// <summary>
    /// Height of combo, stale and shut-down announcements; blocked-insult text is drawn just below
    /// it at 142.
    /// </summary>
    private const float COMBO_ANNOUNCEMENT_HEIGHT = 160f;

    private const int PERFECT_POINTS = 80;
    private const int GREAT_POINTS = 60;
    private const int GOOD_POINTS = 45;
    /// <summary>
    /// Threshold on average points per input (dissPoints / dissInputs). Damage uses it to decide
    /// between flub and scaled damage, and as the floor for a shortened diss.
    /// </summary>
    public const int GOOD_ENOUGH_POINTS = 40;
    /// <summary>
    /// Damage returned for an empty or too-short offense, a failed retort, and a low-scoring stale
    /// diss.
    /// </summary>
    private const int FLUB_POINTS = 30;

    /// <summary>
    /// Lowercased, trimmed copy of hardCodedInsults, filled by LoadInsults; every Matches call in
    /// this class searches it.
    /// </summary>
    public static List<string> commonInsults = new List<string>();

    //Caps relative to 100 points/bar
    private const float CORRECT_LETTER_CHANCE = 0.85f;

    private const float EASIEST_COMBO = 0.25f;
    private const float EASY_COMBO = 0.25f;
    private const float NORMAL_COMBO = 0.25f;
    private const float HARD_COMBO = 0.25f;
    private const float HARDEST_COMBO = 0.25f;

    private const float EASIEST_DIFFICULTY = -0.4f;
    private const float EASY_DIFFICULTY = -0.2f;
    private const float NORMAL_DIFFICULTY = 0.0f;
    private const float HARD_DIFFICULTY = 0.15f;
    private const float HARDEST_DIFFICULTY = 0.3f;

    /// <summary>
    /// Raw source list for commonInsults, in mixed case and sometimes containing spaces. Matching
    /// is by substring, so a short entry also matches inside longer words, and multi-word entries
    /// only match when the diss has the same spacing.
    /// </summary>
    private static string[] hardCodedInsults = { "baka da", "fedora", "bearded", "asshole", "weakling", "asswipe", "ass", "dumbass", "fatass", "dickhead"
	, "slamtime", "bitch", "boring", "boor", "broke", "bloated", "bore", "baffling", "bent", "baffled", "coarse", "crap", "crappy", "crank", "cranky", "crud", "cruddy", "comical", "crass"
	, "dork", "dip", "dire", "die", "dreck", "drown", "annoying", "angsty", "awful", "artless", "fart", "fool", "foolish", "frumpy", "fuck", "fucker", "freak", "freaky", "farty"
	, "gross", "gauche", "gordo", "gormless", "gelatin", "helpless", "hater", "hate", "haughty", "horrid", "horrible", "half", "assed", "high", "hiccup", "ignorant", "idiot", "infant", "irritating", "idle", "insignificant", "icky", "ick"
    , "jackass", "joke", "jorts", "jello", "jerk", "jail", "jilted", "jerry", "kill", "kiss", "korn"
    , "lame", "lol", "lmbo", "lmao", "laugh", "laughable", "lousy", "lazy", "lug", "light"
	, "mousy", "mar", "mellow", "mouse", "middling", "miff", "muff", "nasty", "naughty", "nil", "null", "narc", "nice", "never", "goku", "offal", "typical"
    ,"zaftig", "zilch", "zero", "yawn", "scrub"
    , "yahoo", "yokel", "terrible", "terribad", "weird", "weirdo", "orange", "off", "open", "over", "original", "pale", "pallid", "pores", "pot"
	, "putrid", "pus", "pimple", "zit", "plaque", "pyre", "piss", "pee", "poop", "poo", "pile", "pilfer", "pillage", "pull", "put", "putting", "parade", "puff", "poof", "poor", "proud", "priss", "prissy", "pit", "prig", "prick", "chode", "chauvanist", "portly", "pork", "porky", "chunk", "chunky"
	,"rot", "rotund", "rotten", "rotting", "relateable", "risible", "ralph", "riff", "stupid", "sad", "surly", "sick", "sour", "silly", "gormless", "goon", "goony", "gullible", "guilty", "sucks", "sucker", "sore", "strange", "stiff"
	, "toronto", "yahoo", "yawn", "yokel", "tier", "putrid", "asshat", "face", "your", "mom", "dad", "sister", "brother", "you are", "dimwit", "dimwitted", "dim", "swirlie", "wants", "want"
    , "tacky", "tasteless", "tripe", "trash", "tribble", "egghead", "egg", "ears", "nose", "butt", "huge", "fatty", "fat", "pigsty", "garbage", "cheeto", "gamer", "neckbeard", "dummy", "u r"
    , "simple", "slow", "deficient", "puke", "bastard", "dickhole", "dickweed", "dick", "dilhole", "bunghole", "bung", "trollop", "shit", "shitheel", "hoebag", "maniac", "dumb", "basic", "nitwit", "twitter", "facebook", "instagram", "halfwit", "pussy", "wimp", "dishonorable", "neoliberal", "capitalist", "arse"
    , "anime", "otaku", "waifu", "acne", "butthead", "stubborn", "cow", "dog", "goat", "weiner", "weenie", "coward", "scared", "creep", "creepy", "sulk", "skulking", "traitor", "layabout", "wanker", "baka", "gaijin", "animal", "fool", "ugly", "eatshit", "eat shit", "hobo", "yank", "runt", "sperg", "punk", "pissant", "donkey", "plebe", "pube", "plebian", "floci", "bullshit", "fairy", "queermo", "turbonerd", "nerd", "nerdy", "jizz", "spooge", "smegma", "autist", "autistic", "shortbus", "short bus", "weeb", "weaboo", "girly", "meathead", "beef", "squid", "brain", "harebrain", "harebrained", "halfbaked", "baked", "stoner", "burnout", "wastrel", "porcule", "pendejo", "gilipollas", "needy", "psycho", "unreliable", "peon", "peasant", "bagi pula", "sugi pula", "callate", "bum", "fanny", "ufightlike", "u fight like", "farmer", "frmr", "dairy", "youfightlike", "you fight like", "impotent", "limp", "dysfunctional", "guybrush", "glandular", "problem", "flatsy", "patsy", "idiota", "estupido", "caca", "pizda", "mierda", "fraidy", "clingy", "plain", "homely", "forever", "alone", "lonely", "forevr", "childish", "dung", "dipshit", "shameful", "american",
        "squat on", "a cactus", "suckmy", "suck my", "suck mah", "johnson", "carpet", "bagger", "aggie", "tsipper", "teasipper", "tea sipper", "sipper", "shabby", "leech", "filthy", "wretch", "tienes", "duende",
        "meapilas", "yamcha", "mongrel", "mutt", "dorkwad", "limpdick", "limp dick", "manlet", "lardass", "lard", "pansy",
        "lesbian", "gay", "homo", "keikaku", "nakama", "harakiri", "knocker", "shove it", "shoveit", "lickmy", "lick my", "balls",
        "u smell", "dildo", "dildohair", "dildo hair", "do u lift", "doulift", "dou lift", "do ulift", "double dong", "doubledong", "dong", "airhead", "air head", "uggo", "buzzoff", "buzz off", "everdred", "ned quibble",
        "melvano", "somethng", "i am protectd", "loser", "hoe bag", "trashman", "garbageman", "subpar", "sub par", "supsuper", "notienes", "no tienes", "you have no class", "no class", "you have", "worship", "worshipme", "worship me",
        "incel", "brony", "imperial", "puppet", "bougie", "fascist", "yankee", "come on", "comeon", "and slam", "andslam", "i kick", "tool", "juggalo", "nazi", "altright", "alt right", "tankie", "commie", "communist", "yourmom",
        "dumb ass", "turd", "wuss", "fart knocker", "pleasedo", "please do", "please", "jump off a cliff", "eww you", "get lost", "you dork", "u type", "buzz off", "weak", "dickcheese", "dick cheese", "varmint", "vamoose", "squeal",
        "piggie", "git lost", "git gud", "get good", "gitgud", "yer butt", "scum", "slam", "slum", "shark", "lose", "chubby", "hanzo", "hanzo main", "hanzomain", "grim", "goth", "hottopic", "hot topic", "reject", "unloved", "cuck",
        "no skill", "hoe", "por k notecallas", "tecallas", "por k", "cry", "cry more", "stale", "dorky", "smol", "small", "tiny", "wee", "mongoose", "president", "trump", "kick", "choke", "cowboy", "jack ass", "uknow", "udontknow", "rofl",
        "streamer", "basement", "dweller", "furry", "jerkwad", "barf", "beavis", "dickwad", "genjimain", "genji", "faygo", "lacroix", "topochico", "topo", "chico", "poopie", "child", "yourself", "vagina", "penis", "benis", "memelord",
        "quisling", "zugzwang", "guzzling", "dizzying", "frazzled", "buzzard", "grizzled", "bejeezus", "zwieback", "jezebel", "ABRASIVE", "ABSOLUTE", "ACTUALLY", "AARDVARK", "normal", "abnormal", "ABDICATE", "over", "ACHIEVER", "ADDICTED", "AGNOSTIC", "AGITPROP", "alien",
        "ALLERGEN", "AMPUTEE", "ANATHEMA", "ancient", "old", "crypt", "keeper", "saggy", "sag", "flat", "fake", "false", "ANEURYSM", "ANECDOTE", "angry", "mad", "crazy", "coocoo", "insane", "randy", "savage", "macho", "madness", "hulk",
        "hogan", "jojo", "reference", "is that a", "ARGUMENT", "ARRESTED", "ATHEIST", "ASPERGER", "asocial", "asphyxia", "erotic", "hentai", "pervert", "perv", "average", "BACKFIRE", "BACKDOOR", "babble", "baby", "BACHELOR", "AVOCADO",
        "toast", "BADMOUTH", "BALLYHOO", "BEBOPPER", "clown", "dunk", "dunked", "dunked on", "craven", "BIBLICAL", "BIGAMIST", "bighead", "bigmouth", "whore", "hotep", "BLUBBERY", "blubber", "BONEHEAD", "bloviate",
        "bloviating", "BLIZZARD", "BOASTFUL", "BLUDGEON", "brandish", "blastoff", "bleary", "bleach", "bootleg", "breeder", "brawler", "brawny", "BROUHAHA", "bromance", "CABBAGED", "CABBAGE", "BURLIEST", "BURNABLE", "burn",
        "jam", "welcome", "calamity", "callboy", "rentboy", "rent boy", "CARTOONY", "CAVALIER", "CAREWORN", "celibate", "volcel", "corny", "chump", "chatty", "noisy", "blabber", "cretin", "cretinous", "philistine",
        "centrist", "liberal", "CHOLERIC", "CHOIRBOY", "CLUBFOOT", "clumsy", "clunker", "CLUELESS", "COCKSURE", "COLOSSUS", "CONFUSED", "CONFOUND", "condemn", "CONSIDER", "constant", "CONSUMER", "WESTERN",
        "COQUETTE", "failure", "U CANNOT", "SATISFY", "crock", "quack", "fraud", "phony", "u cant", "CRUMPLED", "MANHOOD", "PINTSIZE", "BELLEZA", "FOLLATE", "UN PEZ", "folle", "quete", "que te", "k te", "shitkicker", "eat it",
        "neckless", "all hat", "no cattle", "rude", "pig", "badshoes", "bad shoes", "shady", "blossom", "tosser", "wank", "marxist", "society", "mother", "not cute", "uhave",
        "brat", "so ugly", "white", "black", "lewd", "rake", "shiftless", "brutal", "swine", "is huge", "stan", "woke", "culture", "worf", "pathetic", "sack", "moron", "horribly",
        "vete a", "drink", "yeehaw", "cactus", "dweeb", "plug", "FOREIGNR", "foreign", "youdirty", "dirty", "alcoholic", "drake", "yeezy", "lorem", "ipsum", "john", "toilet", "yellow", "sonic", "sanic", "michael", "mihai",
        "seppuku", "doori", "i own", "pinko", "witless", "rube", "japanese", "spanish", "russian", "romanian", "roman", "inbred", "feo", "fea" };

    /// <summary>
    /// Insults the other player landed in a retort. ProcessSpecial's retort branch adds to the
    /// opponent's list. On offense, an insult in the attacker's own list is blocked and costs
    /// special, and both Damage branches leave these insults out of the quality score. Entries may
    /// repeat; only Contains is used.
    /// </summary>
    private static List<string> p1cantUse = new List<string>();
    private static List<string> p2cantUse = new List<string>();

    /// <summary>
    /// Running total of player one's offensive special gain in story mode, for fresh diss only.
    /// Truncated to int on each addition and zeroed by ResetSpecials.
    /// </summary>
    public static int scoreSubtotal = 0;

    /// <summary> Reset the specials of both players, and clear each player's list of insults they can't use for retort. </summary>
    public static void ResetSpecials() {
        // The meters are written through their fields, so onSpecialChanged is not raised here;
        // listeners only see the reset value on the next property assignment.
        scoreSubtotal = 0;

        p1specialPoints = MIN_SPECIAL;
        p2specialPoints = MIN_SPECIAL;
        p1cantUse.Clear();
        p2cantUse.Clear();
    }
    /// <summary> Gets or sets player two's meter.  This checks boundaries and also should be called to update the UI. </summary>
    public static float P2Special {
        get { return p2specialPoints; }
        set {
            // Store first, then clamp. For example, 40 becomes 50 and 130 becomes 100; the event
            // then reports the clamped value.
            p2specialPoints = value;
            if (p2specialPoints < MIN_SPECIAL) p2specialPoints = MIN_SPECIAL;
            else if (p2specialPoints > MAX_SPECIAL) p2specialPoints = MAX_SPECIAL;
            onSpecialChanged?.Invoke(false, p2specialPoints);
        }
    }
    /// <summary> Gets or sets player one's meter.  This checks boundaries and also should be called to update the UI. </summary>
    public static float P1Special {
        get { return p1specialPoints; }
        set {
            // Same clamping as P2Special, reported with true so listeners know it is player one's
            // meter.
            p1specialPoints = value;
            if (p1specialPoints < MIN_SPECIAL) p1specialPoints = MIN_SPECIAL;
            else if (p1specialPoints > MAX_SPECIAL) p1specialPoints = MAX_SPECIAL;
            onSpecialChanged?.Invoke(true, p1specialPoints);
        }
    }
    /// <summary> Convert a char array to a string.  If removeBlank is set, blanks ('.') are left out. </summary>
    /// <param name="diss"></param>
    /// <param name="removeBlank"></param>
    /// <returns></returns>
    private static string DissString(char[] diss, bool removeBlank) {
        // Builds the string one char at a time. With removeBlank false, '.' slots are kept, so an
        // insult with a blank in the middle will not match later.
        if (diss.Length == 0) return string.Empty;
        string strDiss = string.Empty;
        for(int i = 0; i < diss.Length; i++) {
            if (!removeBlank) strDiss += diss[i];
            else if (diss[i] != '.') strDiss += diss[i];
        }
        return strDiss;
    }

    /// <summary>
    /// Counts slots that are neither '.' nor '0'; spaces are counted. Damage treats the result as
    /// the number of recognized retort letters. For example, D . 0 G gives 2.
    /// </summary>
    private static int OKRetort(char[] diss) {
        if (diss.Length == 0) return 0;
        string strDiss = string.Empty;
        for (int i = 0; i < diss.Length; i++) {
            if (diss[i] != '.' && diss[i] != '0') strDiss += diss[i];
        }
        return strDiss.Length;
    }
    /// <summary>
    /// True only when at least three slots are something other than '.', ' ' or '0'. For example, A
    /// . . B has two such slots and returns false.
    /// </summary>
    private static bool EnoughInput(char[] diss) {
        if (diss.Length == 0) return false;
        string strDiss = string.Empty;
        for (int i = 0; i < diss.Length; i++) {
            if (diss[i] != '.' && diss[i] != ' ' && diss[i] != '0') strDiss += diss[i];
        }
        if (strDiss.Length < 3) {
            UnityEngine.Debug.Log("Not enough input");
            return false;
        }
        return true;
    }


    /// <summary> Calculates the special meter increase due to an offense or retort.  Calls TextPop two or three times: -Combo -Feedback Red OR Stale Diss! The final two
    /// are exclusive of each other, and Feedback Red includes with it Combo in the same string as it blocks insults found in Diss.  Remember to update player meters
    /// with the calculated amount after updated the UI.  Shoudn't be called from a coroutine. </summary>
    /// <param name="diss">The values the player chose as their ditch</param>
    /// <param name="isPlayerOne">If player one, applies damage to Player Two.  If player two, applies damage to Player One.</param>
    /// <param name="isRetort">True if we are retoring, false if offense.  On retort we take the shortest data to mean "shut down".</param>
    public static void ProcessSpecial(char[] diss, bool isPlayerOne, bool isRetort, List<string> previousDiss) {
        // An empty diss returns before any announcement or meter change.
        if (diss.Length == 0) return;
        // Blanks are kept, so insults are matched against the slot layout exactly as typed.
        string strDiss = DissString(diss, false);
        float specialAddition = 0.0f;
        string howCombo = string.Empty;
        string insultsBlocked = string.Empty;
        // Each insult found is counted once, in the order it first appears in the diss.
        List<string> uniqueInsults = Matches(strDiss, commonInsults);
        if (uniqueInsults.Count > 0) {
            foreach (string ins in uniqueInsults) {
                // On a retort, every matched insult counts even if it is in a cantUse list. It
                // goes into the opponent's cantUse list, the opponent loses its length (unless
                // SERGHEI), and the retorter gains twice its length (three times for EPI). For
                // example, an EPI player one retorting with dork gives player two -4 and player
                // one +12. Each setter call clamps separately.
                if (isRetort) {
                    howCombo += ins.ToUpper() + " ";
                    if (isPlayerOne) {
                        p2cantUse.Add(ins);
                        if (GameState.PlayerTwo.Type != Fighter.FighterType.SERGHEI) P2Special -= ins.Length;
                        P1Special += ins.Length * 2;
                        if (GameState.PlayerOne.Type == Fighter.FighterType.EPI) P1Special += ins.Length;
                    } else {
                        p1cantUse.Add(ins);
                        if (GameState.PlayerOne.Type != Fighter.FighterType.SERGHEI) P1Special -= ins.Length;
                        P2Special += ins.Length * 2;
                        if (GameState.PlayerTwo.Type == Fighter.FighterType.EPI) P2Special += ins.Length;
                    }
                } else if((isPlayerOne && !p1cantUse.Contains(ins) || (!isPlayerOne && !p2cantUse.Contains(ins)))) {
                    specialAddition += ins.Length * 2;
                    if ((!isPlayerOne && GameState.PlayerTwo.Type == Fighter.FighterType.EPI) || (isPlayerOne && GameState.PlayerOne.Type == Fighter.FighterType.EPI)) specialAddition += ins.Length;
                    howCombo += ins.ToUpper() + " ";
                } else {
                    insultsBlocked += ins.ToUpper() + " ";
                    specialAddition -= ins.Length;
                }
            }
            // Announcements appear on the acting player's side; otherPlayer is set but not read in
            // this method.
            float player = P1_ANNOUNCEMENT_X;
            float otherPlayer = P2_ANNOUNCEMENT_X;
            if (!isPlayerOne) {
                player = P2_ANNOUNCEMENT_X;
                otherPlayer = P1_ANNOUNCEMENT_X;
            }
            if (!isRetort) {
                // Staleness compares the stripped form of this diss with earlier ones. A stale
                // diss applies neither the gains nor the blocked-insult penalty, and only shows
                // STALE DISS.
                bool staleDiss = false;
                if (previousDiss.Contains(Battle.StrippedDiss(diss))) staleDiss = true;
                if (!staleDiss) {
                    // A negative net addition also lowers the story score subtotal.
                    if (GameState.Mode == GameMode.STORY_MODE && isPlayerOne) scoreSubtotal += (int)specialAddition;
                    if (!string.IsNullOrEmpty(howCombo)) new TextPop("DISS: " + howCombo.Trim(), new Vector2(player, COMBO_ANNOUNCEMENT_HEIGHT), Color.yellow, 0.18f, 0.06f, 1f, 1f, TextPop.PopType.COMBO);
                    if (!string.IsNullOrEmpty(insultsBlocked)) new TextPop("BLOCKED: " + insultsBlocked.Trim(), new Vector2(player, 142.0f), Color.yellow, 0.18f, 0.06f, 1f, 1f, TextPop.PopType.FEEDBACK_RED);
                    // The net addition can be negative when blocked insults outweigh fresh ones;
                    // the setter stops the meter at MIN_SPECIAL.
                    if (isPlayerOne) P1Special += specialAddition;
                    else P2Special += specialAddition;
                } else {
                    new TextPop("STALE DISS!", new Vector2(player, COMBO_ANNOUNCEMENT_HEIGHT), Color.yellow, 0.18f, 0.06f, 1f, 1f, TextPop.PopType.FEEDBACK_RED);
                }
            } else {
                // uniqueInsults is non-empty here and every insult goes into howCombo on retort,
                // so the shut-down text always lists at least one insult.
                howCombo = "SHUT DOWN: " + howCombo.Trim();
                new TextPop(howCombo, new Vector2(player, COMBO_ANNOUNCEMENT_HEIGHT), Color.yellow, 0.18f, 0.06f, 1f, 1f, TextPop.PopType.COMBO);
            }
            // On an offense where every insult was blocked, howCombo is empty and this logs an
            // empty line.
            UnityEngine.Debug.Log(howCombo);
        }
    }
    /// <summary> Load in the hardCodedDictionary into the list of insults commonInsults.
    /// Trim them and force to lower case. </summary>
    public static void LoadInsults() {
        // Appends without clearing commonInsults first.
        foreach (string insult in hardCodedInsults) {
            commonInsults.Add(insult.Trim().ToLower());
        }
    }
    /// <summary> Calculate unique insults found in insultList in string input.  Returns a list with unique insults
    /// found in input and returned in the order that they appear. </summary>
    /// <param name="input"></param>
    /// <param name="insultList"></param>
    /// <returns></returns>
    public static List<string> Matches (string input, List<string> insultList) {
        // Only the input is lowercased here; insultList entries are expected to be lowercase
        // already, as LoadInsults makes them.
        string inputLower = input.ToLower();
        List<string> detectedInsults = new List<string>();
        foreach (string insult in insultList) {
            // Substring test, so an insult is found inside any longer word that contains it.
            if (inputLower.Contains(insult)) {
                if (detectedInsults.Count == 0) detectedInsults.Add(insult);
                else { //This is so that if the DB contains "a dork" and "dork" we will prefer the longest answer.  Because we just DONT CARE.
                    // A new insult that contains an already detected one replaces it in that slot.
                    // A new insult contained in one already detected is dropped. For example,
                    // detected dork followed by dorky becomes dorky, and a later dork is then
                    // skipped.
                    bool pushToBack = false;
                    for (int i = 0; i < detectedInsults.Count; i++) {
                        // A longer insult can replace several shorter ones and leave duplicates.
                        // For example, ass and hat both become asshat; the position pass below
                        // collapses these because they share the same start index.
                        if (insult.Contains(detectedInsults[i])) {
                            detectedInsults[i] = insult;
                            pushToBack = true;
                        }
                        else if (detectedInsults[i].Contains(insult)) pushToBack = true;
                        else continue; //remaining paths are the insult is unique or the insult is unique but contains others, in which case we do nothing and keep the single ones
                    }
                    if (pushToBack == false) detectedInsults.Add(insult);
                }
            }
        }
        // Keys are the index of each insult's first occurrence, so an insult that appears twice is
        // counted once. When two insults start at the same index, the longer one is kept.
        Dictionary<int, string> locationInDiss = new Dictionary<int, string>();
        List<int> orderArray = new List<int>();
        foreach (string insult in detectedInsults) {
            if (inputLower.IndexOf(insult.ToLower()) != -1) {
                int locInString = inputLower.IndexOf(insult.ToLower());
                if (locationInDiss.ContainsKey(locInString)) {
                    if (locationInDiss[locInString].Length < insult.Length) {
                        UnityEngine.Debug.Log("Overwriting " + locationInDiss[locInString] + " with " + insult);
                        locationInDiss[locInString] = insult;
                    }
                } else {
                    orderArray.Add(inputLower.IndexOf(insult.ToLower()));
                    locationInDiss.Add(inputLower.IndexOf(insult.ToLower()), insult.ToLower());
                }
            }
        }
        // Sorting the start indices gives the insults in the order they first appear in the input.
        orderArray.Sort();
        List<string> orderedDetected = new List<string>();
        foreach (int i in orderArray) {
            orderedDetected.Add(locationInDiss[i]);
        }
        return orderedDetected;
    }
    /// <summary> Change deviation relative to difficulty settings if in Campaign Mode.  As the difficulty increases our margins are more severe.  
    /// If in Campaign Mode, Stag lucks into good diss windows a lot.  If in Versus Mode, Stag lucks out more often. </summary>
    /// <param name="deviation">True deviation</param>
    /// <param name="isStag"></param>
    /// <returns>Cap modified deviation</returns>
    public static float PlayerDeviation(float deviation, bool isStag = false) {
        // In story mode on the two easiest difficulty bands, deviations are snapped to fixed
        // values. The snapped values are positive, so the sign is dropped. For example, modifier
        // -0.4 and deviation -0.2 becomes 0.14. Anything at 0.35 or more is left unchanged.
        if(GameState.Mode == GameMode.STORY_MODE) {
            if (GameState.DifficultyModifier < -0.3f) {
                if (Mathf.Abs(deviation) < 0.15f) deviation = 0.04f;
                else if (Mathf.Abs(deviation) < 0.25f) deviation = 0.14f;
                else if (Mathf.Abs(deviation) < 0.35f) deviation = 0.24f;
            } else if(GameState.DifficultyModifier < -0.1f) {
                // Narrower bands for modifiers between -0.3 and -0.1. Here 0.2 and 0.3 fall into
                // the lower band because of <=, where the easiest band uses <.
                if (Mathf.Abs(deviation) < 0.1f) deviation = 0.04f;
                else if (Mathf.Abs(deviation) <= 0.2f) deviation = 0.14f;
                else if (Mathf.Abs(deviation) <= 0.3f) deviation = 0.24f;
            } else if(GameState.PlayerOne.Type == Fighter.FighterType.STAG) { //STAG Luck factor
                // At normal difficulty or higher in story mode, a STAG player one whose hit lands
                // between the GREAT and GOOD thresholds is pulled 0.05 toward zero. The isStag
                // argument is not consulted in story mode.
                if (Mathf.Abs(deviation) < Battle.PLAYER_GOOD_THRESHOLD && Mathf.Abs(deviation) > Battle.PLAYER_GREAT_THRESHOLD) deviation -= Mathf.Sign(deviation) * 0.05f;
            }
        } else if (GameState.Mode == GameMode.VERSUS_MODE && isStag && Mathf.Abs(deviation) < Battle.PLAYER_GOOD_THRESHOLD && Mathf.Abs(deviation) > Battle.PLAYER_GREAT_THRESHOLD) {
            // In versus mode the same nudge applies only when the caller passes isStag.
            deviation -= Mathf.Sign(deviation) * 0.05f;
        }
        // The quality label is only logged; callers receive the deviation.
        string dissQuality = "Miss";
        if (Mathf.Abs(deviation) < Battle.PLAYER_PERFECT_THRESHOLD) dissQuality = "PERFECT";
        else if (Mathf.Abs(deviation) < Battle.PLAYER_GREAT_THRESHOLD) dissQuality = "GREAT";
        else if (Mathf.Abs(deviation) < Battle.PLAYER_GOOD_THRESHOLD) dissQuality = "GOOD";
        UnityEngine.Debug.Log("Deviation: " + deviation + ", " + dissQuality);
        return deviation;
    }
    /// <summary> Calculate the computer's response based on Stag's generator code. </summary>
    /// <param name="computerInput">Where the computer input is stored to be displayed later</param>
    /// <param name="playerRound">Used for staleness</param>
    /// <param name="diss">So we can count its filled slots</param>
    /// <param name="previousDiss"></param>
    public static void GenerateComputerResponse(List<ComputerInput> computerInput, int playerRound, char[] diss, List<string> previousDiss) {
        // Output is rebuilt from scratch with one ComputerInput per diss slot, in slot order.
        computerInput.Clear();
        int filled = 0;
        bool spammer = false; bool stale = false;
        // Used as 26 counters. Slots other than ' ' and '.' index them with diss[i] - 'A', so
        // those slots must hold 'A' to 'Z'.
        char[] letterCounter = new char[26];
        for (int i = 0; i < diss.Length; i++) {
            if (diss[i] != ' ' && diss[i] != '.') {
                filled++;
                letterCounter[diss[i] - 'A']++;
            }
        }
        // A diss is spam when at least half its slots are filled and one letter makes up at least
        // three quarters of them, using integer division. For example, 6 filled gives a threshold
        // of 4. With 1 filled the threshold is 0, so any letter qualifies.
        if (filled >= (diss.Length / 2)) {
            for (int i = 0; i < 26; i++) {
                if (letterCounter[i] >= (filled * 3 / 4)) {
                    spammer = true;
                }
            }
        }
        // Only the first playerRound - 1 entries of previousDiss are checked, so the list must
        // hold at least that many.
        for (int i = 0; i < playerRound - 1; i++) {
            if (Battle.StrippedDiss(diss).Equals(previousDiss[i])) {
                stale = true;
            }
        }
        UnityEngine.Debug.Log("Generating computer response.  StrippedDiss = " + Battle.StrippedDiss(diss));
        for (int i = 0; i < diss.Length; i++) {
            float value = 0; char letter = ' ';
            // Example with modifier 0 and 3 of 8 slots filled: 0.85 - 0.1 = 0.75, and 0.6 on a
            // blank slot. A spam diss adds 0.5, which pushes the chance to 1 or above so the
            // letter is always copied. Fewer than a quarter filled takes both 0.1 penalties.
            float chance = CORRECT_LETTER_CHANCE + GameState.DifficultyModifier;
            if (spammer) chance += 0.5f;
            if (filled < (diss.Length / 4)) chance -= 0.1f;
            if (filled <= (diss.Length / 2)) chance -= 0.1f;
            if (stale) chance += 0.1f;
            if (diss[i] == ' ' || diss[i] == '.' ) chance -= 0.15f;
            // The copied letter may be a blank; otherwise an offset from 65 ('A') is used.
            if (Randomizer.RandomDouble(0, 1) <= chance) letter = diss[i];
            else letter = (char)(65 + Randomizer.RandomInt(0, 25));
            double easiestCap = 0, easierCap = 0, normalCap = 0; //even though this function is the "computer", it's okay to call it a cap, since this functions returns a deviation, not damage, and the code will use it garther than produced damage.  So it will still be processed through the function and behave it a capped manner.
            // Match numbers outside 1 to 5 leave all three caps at 0.
            switch (GameState.MatchNumber) {
                case 1:
                    easiestCap = 0.2f; easierCap = 0.45f; normalCap = 0.8f;
                    break;
                case 2:
                    easiestCap = 0.15f; easierCap = 0.4f; normalCap = 0.75f;
                    break;
                case 3:
                    easiestCap = 0.12f; easierCap = 0.35f; normalCap = 0.7f;
                    break;
                case 4:
                    easiestCap = 0.08f; easierCap = 0.30f; normalCap = 0.65f;
                    break;
                case 5:
                    easiestCap = 0.08f; easierCap = 0.28f; normalCap = 0.62f;
                    break;
            }
            // Lower caps mean more rolls land at or above them and receive smaller deviations. At
            // match 1 with modifier 0: a roll of 0.8 or more gives 0.025 (20%), 0.45 to 0.8 gives
            // 0.1, 0.2 to 0.45 gives 0.2, and below 0.2 gives 0.25.
            easiestCap -= GameState.DifficultyModifier;
            easierCap -= GameState.DifficultyModifier;
            normalCap -= GameState.DifficultyModifier;
            // Short, spammy or stale player input lowers the caps further, making the computer
            // more accurate. The short and spam adjustments exclude each other, but staleness
            // stacks on top.
            if (filled < (diss.Length / 4)) {
                easiestCap -= 0.6f;
                easierCap -= 0.4f;
                normalCap -= 0.20f;
            } else if (filled < (diss.Length / 2)) {
                easiestCap -= 0.45f;
                easierCap -= 0.30f;
                normalCap -= 0.15f;
            } else if (spammer) {
                easiestCap -= 0.30f;
                easierCap -= 0.20f;
                normalCap -= 0.10f;
            }
            if (stale) {
                easiestCap -= 0.4f;
                easierCap -= 0.3f;
                normalCap -= 0.2f;
            }
            double computerRoll = Randomizer.RandomDouble(0, 1);
            if (computerRoll >= normalCap) value = 0.025f;
            else if (computerRoll >= easierCap) value = 0.1f;
            else if (computerRoll >= easiestCap) value = 0.2f;
            else value = 0.25f;
            // The deviation gets a random sign.
            if (Randomizer.RandomInt(0, 1) == 0) value = -value;
            // When the stripped diss has fewer than three characters, every slot gets deviation 0
            // and echoes the player's slot, with '.' turned into a space.
            if (Battle.StrippedDiss(diss).Length < 3) {
                UnityEngine.Debug.Log("Stripped diss length is less than 3");
                UnityEngine.Debug.Log("Current diss character is " + diss[i].ToString());
                if (diss[i] != '.') computerInput.Add(new ComputerInput(0, diss[i]));
                else computerInput.Add(new ComputerInput(0, ' '));
            } else if (!string.IsNullOrEmpty(Battle.StrippedDiss(diss)) && diss[i] != ' ' && diss[i] != '.') {
                // Otherwise only filled slots carry the rolled deviation and letter; blanks and
                // spaces get 0 and a space.
                computerInput.Add(new ComputerInput(value, letter));
            } else {
                computerInput.Add(new ComputerInput(0, ' '));
            }
        }
    }
    /// <summary> Calculate the computer's offense based on Stag's generator code. </summary>
    public static void GenerateComputerAction(int totalBeats, List<ComputerInput> computerInput, bool tutorial) {
        string strDiss;
        // The diss text length comes from the static Battle.tutorial flag. The tutorial parameter
        // only controls the fixed 0.15 value below.
        if (!Battle.tutorial) strDiss = GameState.PlayerTwo.GetDissString(GameState.PlayerOne, totalBeats);
        else strDiss = GameState.PlayerTwo.GetDissString(GameState.PlayerOne, 1);
        computerInput.Clear();
        for (int i = 0; i < totalBeats; i++) {
            float value = 0.0f;
            if (tutorial) value = 0.15f;
            else {
                double easiestCap = 0, easierCap = 0, normalCap = 0;
                switch (GameState.MatchNumber) {
                    case 1:
                        easiestCap = 0.1f; easierCap = 0.40f; normalCap = 0.75f;
                        break;
                    case 2:
                        easiestCap = 0.08f; easierCap = 0.35f; normalCap = 0.70f;
                        break;
                    case 3:
                        easiestCap = 0.04f; easierCap = 0.3f; normalCap = 0.65f;
                        break;
                    case 4:
                        easiestCap = 0.02f; easierCap = 0.25f; normalCap = 0.60f;
                        break;
                    case 5:
                        easiestCap = 0.01f; easierCap = 0.20f; normalCap = 0.55f;
                        break;
                }
                // Unlike GenerateComputerResponse, the modifier is added here, so the caps rise
                // and fewer rolls reach the small 0.025 band. At match 1 with modifier 0 the split
                // is 25%, 35%, 30% and 10%. These values are not given a sign.
                easiestCap += GameState.DifficultyModifier;
                easierCap += GameState.DifficultyModifier;
                normalCap += GameState.DifficultyModifier;
                double computerRoll = Randomizer.RandomDouble(0, 1);
                if (computerRoll >= normalCap) value = 0.025f;
                else if (computerRoll >= easierCap) value = 0.1f;
                else if (computerRoll >= easiestCap) value = 0.2f;
                else value = 0.25f;
            }
            // When strDiss is shorter than totalBeats, indexing past its end throws and the slot
            // becomes a space. For example, 8 beats and a 5-letter diss end in 3 spaces.
            try {
                computerInput.Add(new ComputerInput(value * 0.9f, strDiss[i]));
            }
            catch {
                computerInput.Add(new ComputerInput(value * 0.9f, ' '));
            }
        }
    }
    /// <summary> Calculate damage to be done. </summary>
    /// <param name="dissInputs"></param> <param name="dissPoints"></param> <param name="isPlayerOne"></param> <param name="isRetort"></param> <param name="diss"></param>
    /// <returns>A value for damage</returns>
    public static int Damage(int dissInputs, int dissPoints, bool isPlayerOne, bool isRetort, char[] diss, List<string> previousDiss) {
        int damage = 0;
        // With no inputs, an offense flubs and a retort counts as perfect.
        if (dissInputs == 0 && !isRetort) damage = FLUB_POINTS;
        else if (dissInputs == 0 && isRetort) damage = PERFECT_POINTS;
        else if (isRetort) {
            int qualityOfRetort = 0;
            // isRetort is true here, so blanks are removed before matching.
            string strDiss = DissString(diss, isRetort);
            UnityEngine.Debug.Log("Retort to " + strDiss);
            // A retort of three or more letters with fewer than three recognized slots flubs.
            if (strDiss.Length >= 3 && OKRetort(diss) < 3) {
                UnityEngine.Debug.Log("Retort: Got less than 3 right!");
                damage = FLUB_POINTS;
            } else {
                // Quality is the length of each fresh insult plus the recognized count, with the
                // recognized count added again when every letter was recognized. For example, DORK
                // fully recognized gives 4 + 4 + 4 = 12 over 4 letters, a ratio of 3.0.
                List<string> uniqueInsults = Matches(strDiss, commonInsults);
                foreach(string ins in uniqueInsults) {
                    if (isPlayerOne) {
                        if (!p1cantUse.Contains(ins)) qualityOfRetort += ins.Length;
                    } else {
                        if (!p2cantUse.Contains(ins)) qualityOfRetort += ins.Length;
                    }

                }
                qualityOfRetort += OKRetort(diss);
                if (OKRetort(diss) == strDiss.Length) {
                    UnityEngine.Debug.Log("Perfect match!");
                    qualityOfRetort += OKRetort(diss);
                }
                float whatPercentRetort = (float)qualityOfRetort / (float)strDiss.Length;
                // dissPoints / dissInputs is integer division. Continuing the example with an
                // average of 60: 60 × (1 + 3.0 × 0.25) = 105.
                if ((dissPoints / dissInputs) > GOOD_ENOUGH_POINTS) {
                    damage = Mathf.RoundToInt(dissPoints / dissInputs * (1 + whatPercentRetort * 0.25f));
                    UnityEngine.Debug.Log("Retort: Diss points / diss inputs > Good Enough Points");
                } else if (strDiss.Length == 0) {
                    UnityEngine.Debug.Log("strDiss has length of 0");
                    damage = PERFECT_POINTS;
                } else {
                    UnityEngine.Debug.Log("Retort: Diss points / diss inputs <= Good Enough Points");
                    damage = dissPoints / dissInputs;
                }
                UnityEngine.Debug.Log(String.Format("Retort -- {0} out of {1} characters in {2} were recognized, {3:F0.00}%. Damage: {4}", qualityOfRetort, strDiss.Length, strDiss, whatPercentRetort, damage));
            }
        }
        else if (!EnoughInput(diss) || ((dissPoints / dissInputs) < GOOD_ENOUGH_POINTS)) damage = FLUB_POINTS;
        else {
            bool staleDiss = false;
            if (previousDiss.Contains(Battle.StrippedDiss(diss))) staleDiss = true;
            string strDiss = DissString(diss, isRetort);
            int qualityOfInput = 0;
            List<string> uniqueInsults = Matches(strDiss, commonInsults);
            foreach (string ins in uniqueInsults) {
                if (isPlayerOne) {
                    if (!p1cantUse.Contains(ins)) qualityOfInput += ins.Length;
                } else {
                    if (!p2cantUse.Contains(ins)) qualityOfInput += ins.Length;
                }
            }
            // Fraction of the diss made of fresh insults. For example, an 8-letter diss containing
            // a 5-letter insult gives 0.625. With an average of 60: round(60 × 1.15625) = 69.
            float whatPercentRight = (float)qualityOfInput / (float)strDiss.Length;
            if (!staleDiss) {
                damage = Mathf.RoundToInt(dissPoints / dissInputs * (1 + whatPercentRight * 0.25f));
                // A diss using half the slots or fewer is cut to 75%, but a result that was at
                // least 40 is not cut below 40. For example, 69 becomes 52, and 50 becomes 40
                // rather than 38.
                if (dissInputs <= diss.Length / 2) {
                    int smallDiss = Mathf.RoundToInt(damage * 0.75f);
                    UnityEngine.Debug.Log("Damage was " + damage + " but because it was short, damage is now " + smallDiss);
                    if (damage >= GOOD_ENOUGH_POINTS && smallDiss < GOOD_ENOUGH_POINTS) damage = GOOD_ENOUGH_POINTS;
                    else damage = smallDiss;
                }
            } else if (GameState.Mode == GameMode.VERSUS_MODE || (GameState.Mode == GameMode.STORY_MODE && isPlayerOne)) {
                if (dissPoints / dissInputs >= GOOD_ENOUGH_POINTS) damage = GOOD_ENOUGH_POINTS;
                else damage = FLUB_POINTS;
                UnityEngine.Debug.Log("Stale diss!");
            }
            UnityEngine.Debug.Log(String.Format("{0} out of {1} characters in {2} were recognized, {3:F0.00}%. Damage: {4}", qualityOfInput, strDiss.Length, strDiss, whatPercentRight, damage));
        }
        return damage;
    }
    /// <summary> Called when an offense score is a flub.  The special gained past the floor is halved;
    /// Epi and Serghei keep 75% of it instead.  Fulana gains life on any flub.
    /// </summary>
    /// <param name="isPlayerOne"></param>
    public static void PlayFlub (bool isPlayerOne, LifeBar p1LifeBar = null, LifeBar p2LifeBar = null) {
        if (isPlayerOne) {
            if (GameState.PlayerOne.Type != Fighter.FighterType.SERGHEI && GameState.PlayerOne.Type != Fighter.FighterType.EPI) {
                // Keeps half of the meter above the floor. For example, 90 becomes 50 + 0.5 × 40 =
                // 70, or 80 for EPI and SERGHEI at 75%.
                float numerator = P1Special - BattleFunctions.MIN_SPECIAL;
                P1Special = BattleFunctions.MIN_SPECIAL + 0.5f * numerator;
            } else if (GameState.PlayerOne.Type == Fighter.FighterType.EPI || GameState.PlayerOne.Type == Fighter.FighterType.SERGHEI) {
                float numerator = P1Special - BattleFunctions.MIN_SPECIAL;
                P1Special = BattleFunctions.MIN_SPECIAL + 0.75f * numerator;
            }
            // The portrait and flub reaction run after the meter change.
            GameState.PlayerOne.SetEmotion(Fighter.PortraitEmotion.EMBARRASSED);
            GameState.PlayerOne.PlayFlub(GameState.PlayerTwo, false);
        } else {
            if (GameState.PlayerTwo.Type != Fighter.FighterType.SERGHEI && GameState.PlayerTwo.Type != Fighter.FighterType.EPI) {
                float numerator = BattleFunctions.P2Special - BattleFunctions.MIN_SPECIAL;
                P2Special = BattleFunctions.MIN_SPECIAL + 0.5f * numerator;
            } else if (GameState.PlayerTwo.Type == Fighter.FighterType.EPI || GameState.PlayerTwo.Type == Fighter.FighterType.SERGHEI) {
                float numerator = BattleFunctions.P2Special - BattleFunctions.MIN_SPECIAL;
                P2Special = BattleFunctions.MIN_SPECIAL + 0.75f * numerator;
            }
            GameState.PlayerTwo.SetEmotion(Fighter.PortraitEmotion.EMBARRASSED);
            GameState.PlayerTwo.PlayFlub(GameState.PlayerOne, false);
        }
        // These checks do not depend on who flubbed, so a FULANA fighter gains 30 life on either
        // player's flub. The matching LifeBar argument must be passed whenever that fighter is in
        // play.
        if (GameState.PlayerTwo.Type == Fighter.FighterType.FULANA) p2LifeBar.Life += 30f;
        if (GameState.PlayerOne.Type == Fighter.FighterType.FULANA) p1LifeBar.Life += 30f;
    }
}
