/// <summary>
/// Holds fixed identifier strings for achievements and per-level time leaderboards as compile-time
/// constants. There are 29 achievement constants: 28 named with Roman numerals, declared out of
/// numeral order, plus one decorate achievement, and none of them are gathered into an array. The
/// 51 leaderboard constants are collected in order into leaderboards, so leaderboards[n] is the
/// identifier for level n for n from 0 to 50, and any other index throws IndexOutOfRangeException.
/// readonly stops the array field from being replaced, but its elements can still be overwritten.
/// </summary>
public static class GPGContainer
{
    public const string achievement_king_bunny_the_first_xi = "YOUR_ACHIEVEMENT_ID_XI";
    public const string achievement_king_bunny_the_first_iii = "YOUR_ACHIEVEMENT_ID_III";
    public const string achievement_king_bunny_the_first_i = "YOUR_ACHIEVEMENT_ID_I";
    public const string achievement_king_bunny_the_first_vi = "YOUR_ACHIEVEMENT_ID_VI";
    public const string achievement_king_bunny_the_first_ii = "YOUR_ACHIEVEMENT_ID_II";
    public const string achievement_king_bunny_the_first_v = "YOUR_ACHIEVEMENT_ID_V";
    public const string achievement_king_bunny_the_first_x = "YOUR_ACHIEVEMENT_ID_X";
    public const string achievement_king_bunny_the_first_xii = "YOUR_ACHIEVEMENT_ID_XII";
    public const string achievement_king_bunny_the_first_viii = "YOUR_ACHIEVEMENT_ID_VIII";
    public const string achievement_king_bunny_the_first_vii = "YOUR_ACHIEVEMENT_ID_VII";
    public const string achievement_king_bunny_the_first_iv = "YOUR_ACHIEVEMENT_ID_IV";
    public const string achievement_king_bunny_the_first_ix = "YOUR_ACHIEVEMENT_ID_IX";
    public const string achievement_king_bunny_the_first_xiii = "YOUR_ACHIEVEMENT_ID_XIII";
    public const string achievement_king_bunny_the_first_xiv = "YOUR_ACHIEVEMENT_ID_XIV";
    public const string achievement_king_bunny_the_first_xv = "YOUR_ACHIEVEMENT_ID_XV";
    public const string achievement_king_bunny_the_first_xvi = "YOUR_ACHIEVEMENT_ID_XVI";
    public const string achievement_king_bunny_the_first_xvii = "YOUR_ACHIEVEMENT_ID_XVII";
    public const string achievement_king_bunny_the_first_xviii = "YOUR_ACHIEVEMENT_ID_XVIII";
    public const string achievement_king_bunny_the_first_xix = "YOUR_ACHIEVEMENT_ID_XIX";
    public const string achievement_king_bunny_the_first_xx = "YOUR_ACHIEVEMENT_ID_XX";
    public const string achievement_king_bunny_the_first_xxi = "YOUR_ACHIEVEMENT_ID_XXI";
    public const string achievement_king_bunny_the_first_xxii = "YOUR_ACHIEVEMENT_ID_XXII";
    public const string achievement_king_bunny_the_first_xxiii = "YOUR_ACHIEVEMENT_ID_XXIII";
    public const string achievement_king_bunny_the_first_xxiv = "YOUR_ACHIEVEMENT_ID_XXIV";
    public const string achievement_king_bunny_the_first_xxv = "YOUR_ACHIEVEMENT_ID_XXV";
    public const string achievement_king_bunny_the_first_xxvi = "YOUR_ACHIEVEMENT_ID_XXVI";
    public const string achievement_king_bunny_the_first_xxvii = "YOUR_ACHIEVEMENT_ID_XXVII";
    public const string achievement_king_bunny_the_first_xxviii = "YOUR_ACHIEVEMENT_ID_XXVIII";
    public const string achievement_decorate_i = "YOUR_ACHIEVEMENT_ID_DECORATE_I";

    public const string leaderboardLevel0Time = "YOUR_LEADERBOARD_ID_0";
    public const string leaderboardLevel1Time = "YOUR_LEADERBOARD_ID_1";
    public const string leaderboardLevel2Time = "YOUR_LEADERBOARD_ID_2";
    public const string leaderboardLevel3Time = "YOUR_LEADERBOARD_ID_3";
    public const string leaderboardLevel4Time = "YOUR_LEADERBOARD_ID_4";
    public const string leaderboardLevel5Time = "YOUR_LEADERBOARD_ID_5";
    public const string leaderboardLevel6Time = "YOUR_LEADERBOARD_ID_6";
    public const string leaderboardLevel7Time = "YOUR_LEADERBOARD_ID_7";
    public const string leaderboardLevel8Time = "YOUR_LEADERBOARD_ID_8";
    public const string leaderboardLevel9Time = "YOUR_LEADERBOARD_ID_9";
    public const string leaderboardLevel10Time = "YOUR_LEADERBOARD_ID_10";
    public const string leaderboardLevel11Time = "YOUR_LEADERBOARD_ID_11";
    public const string leaderboardLevel12Time = "YOUR_LEADERBOARD_ID_12";
    public const string leaderboardLevel13Time = "YOUR_LEADERBOARD_ID_13";
    public const string leaderboardLevel14Time = "YOUR_LEADERBOARD_ID_14";
    public const string leaderboardLevel15Time = "YOUR_LEADERBOARD_ID_15";
    public const string leaderboardLevel16Time = "YOUR_LEADERBOARD_ID_16";
    public const string leaderboardLevel17Time = "YOUR_LEADERBOARD_ID_17";
    public const string leaderboardLevel18Time = "YOUR_LEADERBOARD_ID_18";
    public const string leaderboardLevel19Time = "YOUR_LEADERBOARD_ID_19";
    public const string leaderboardLevel20Time = "YOUR_LEADERBOARD_ID_20";
    public const string leaderboardLevel21Time = "YOUR_LEADERBOARD_ID_21";
    public const string leaderboardLevel22Time = "YOUR_LEADERBOARD_ID_22";
    public const string leaderboardLevel23Time = "YOUR_LEADERBOARD_ID_23";
    public const string leaderboardLevel24Time = "YOUR_LEADERBOARD_ID_24";
    public const string leaderboardLevel25Time = "YOUR_LEADERBOARD_ID_25";
    public const string leaderboardLevel26Time = "YOUR_LEADERBOARD_ID_26";
    public const string leaderboardLevel27Time = "YOUR_LEADERBOARD_ID_27";
    public const string leaderboardLevel28Time = "YOUR_LEADERBOARD_ID_28";
    public const string leaderboardLevel29Time = "YOUR_LEADERBOARD_ID_29";
    public const string leaderboardLevel30Time = "YOUR_LEADERBOARD_ID_30";
    public const string leaderboardLevel31Time = "YOUR_LEADERBOARD_ID_31";
    public const string leaderboardLevel32Time = "YOUR_LEADERBOARD_ID_32";
    public const string leaderboardLevel33Time = "YOUR_LEADERBOARD_ID_33";
    public const string leaderboardLevel34Time = "YOUR_LEADERBOARD_ID_34";
    public const string leaderboardLevel35Time = "YOUR_LEADERBOARD_ID_35";
    public const string leaderboardLevel36Time = "YOUR_LEADERBOARD_ID_36";
    public const string leaderboardLevel37Time = "YOUR_LEADERBOARD_ID_37";
    public const string leaderboardLevel38Time = "YOUR_LEADERBOARD_ID_38";
    public const string leaderboardLevel39Time = "YOUR_LEADERBOARD_ID_39";
    public const string leaderboardLevel40Time = "YOUR_LEADERBOARD_ID_40";
    public const string leaderboardLevel41Time = "YOUR_LEADERBOARD_ID_41";
    public const string leaderboardLevel42Time = "YOUR_LEADERBOARD_ID_42";
    public const string leaderboardLevel43Time = "YOUR_LEADERBOARD_ID_43";
    public const string leaderboardLevel44Time = "YOUR_LEADERBOARD_ID_44";
    public const string leaderboardLevel45Time = "YOUR_LEADERBOARD_ID_45";
    public const string leaderboardLevel46Time = "YOUR_LEADERBOARD_ID_46";
    public const string leaderboardLevel47Time = "YOUR_LEADERBOARD_ID_47";
    public const string leaderboardLevel48Time = "YOUR_LEADERBOARD_ID_48";
    public const string leaderboardLevel49Time = "YOUR_LEADERBOARD_ID_49";
    public const string leaderboardLevel50Time = "YOUR_LEADERBOARD_ID_50";

    public static readonly string[] leaderboards = new string[] { leaderboardLevel0Time,
                                            leaderboardLevel1Time,
                                            leaderboardLevel2Time,
                                            leaderboardLevel3Time,
                                            leaderboardLevel4Time,
                                            leaderboardLevel5Time,
                                            leaderboardLevel6Time,
                                            leaderboardLevel7Time,
                                            leaderboardLevel8Time,
                                            leaderboardLevel9Time,
                                            leaderboardLevel10Time,
                                            leaderboardLevel11Time,
                                            leaderboardLevel12Time,
                                            leaderboardLevel13Time,
                                            leaderboardLevel14Time,
                                            leaderboardLevel15Time,
                                            leaderboardLevel16Time,
                                            leaderboardLevel17Time,
                                            leaderboardLevel18Time,
                                            leaderboardLevel19Time,
                                            leaderboardLevel20Time,
                                            leaderboardLevel21Time,
                                            leaderboardLevel22Time,
                                            leaderboardLevel23Time,
                                            leaderboardLevel24Time,
                                            leaderboardLevel25Time,
                                            leaderboardLevel26Time,
                                            leaderboardLevel27Time,
                                            leaderboardLevel28Time,
                                            leaderboardLevel29Time,
                                            leaderboardLevel30Time,
                                            leaderboardLevel31Time,
                                            leaderboardLevel32Time,
                                            leaderboardLevel33Time,
                                            leaderboardLevel34Time,
                                            leaderboardLevel35Time,
                                            leaderboardLevel36Time,
                                            leaderboardLevel37Time,
                                            leaderboardLevel38Time,
                                            leaderboardLevel39Time,
                                            leaderboardLevel40Time,
                                            leaderboardLevel41Time,
                                            leaderboardLevel42Time,
                                            leaderboardLevel43Time,
                                            leaderboardLevel44Time,
                                            leaderboardLevel45Time,
                                            leaderboardLevel46Time,
                                            leaderboardLevel47Time,
                                            leaderboardLevel48Time,
                                            leaderboardLevel49Time,
                                            leaderboardLevel50Time,
                                             }; 
}
