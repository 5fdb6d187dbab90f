/*
 * Gathers static helpers used across the game. These write debug and trace lines to a Shift_JIS
 * log file and to Game.logger, name tiles and rounds for those lines, parse script numbers,
 * convert path separators and byte order, and match the debug selection kept in Game. Most logging
 * goes through AppendLogFile, which does nothing unless Game.mahjongLog is set, so callers can log
 * freely whether or not logging is on. ParseNumber is also the number parser the script variables
 * and commands share.
 */
namespace Mahjong
{
    using System;
    using System.IO;
    using System.Text;
    using System.Reflection;
    using System.Windows.Forms;

    public class DebugLog
    {
        /// <summary>
        /// A relative name, so the file is opened in the process's current directory.
        /// </summary>
        private const string LogFileName = "MJ_LOG001.txt";

        /// <summary>
        /// Sixteen round labels indexed by Game.gameTable.KyokuNumber; GetWindLabel keeps indexes
        /// above 15 inside the table.
        /// </summary>
        private static string[] windLabels = new string[] { "東1", "東2", "東3", "東4", "南1", "南2", "南3", "南4", "西1", "西2", "西3", "西4", "北1", "北2", "北3", "北4" };
        private static uint[] numberTable = new uint[] { 1755447408u, 1708368013u, 717176462u, 2271955592u, 3561249776u, 1588343351u, 683658116u, 1888683226u, 1131655347u, 327272710u, 3664064963u, 3549868579u, 1982589619u, 3712618650u, 3092807700u, 3280695085u, 3399543752u, 77901595u, 2792312943u, 2429783730u, 462470390u, 2147381872u, 4075778849u, 4066359547u, 1828283688u, 4055781442u, 2338235036u, 2027535062u, 1572533573u, 1312544200u, 3057172605u, 3051109134u, 3094637647u, 2266764062u, 1536955848u, 3477342087u, 3995163915u, 684707888u, 1447133812u, 3786062962u, 3765141974u, 1413713009u, 1123520994u, 3233879558u, 1782563837u, 2999578192u, 372223882u, 3175005909u, 89391779u, 2167310479u, 889810501u, 2470317793u, 2137245503u, 1490214888u, 4019308814u, 1871152504u, 1745769967u, 2130476439u, 1159047103u, 2951718627u, 2817071653u, 1058509327u, 3809089257u, 1640740488u, 3399853535u, 1231189249u, 3898618730u, 265628348u, 2014300973u, 2237180975u, 3439280456u, 2098334869u, 1606791904u, 1988888296u, 1063322226u, 13274246u, 408048287u, 2185432061u, 1903816102u, 2108052480u, 2635253473u, 112303341u, 1080554667u, 2728551818u, 39300717u, 3137454818u, 3125798274u, 2097319505u, 1966716738u, 2443149768u, 2174268837u, 3801385137u, 1479040205u, 1848086056u, 1151836331u, 1030239870u, 1218069892u, 195184192u, 1136588723u, 915750922u, 1620066163u, 3277012246u, 3941372814u, 3322307614u, 3019437950u, 2392599782u, 2125525843u, 2659381168u, 237479368u, 1185595589u, 2426846670u, 2829078134u, 3305138277u, 728494556u, 2055075958u, 1431966539u, 2891290410u, 1176726981u, 1983897546u, 610884967u, 3843273030u, 445937812u, 394383937u, 1822386561u, 658182352u, 2438233596u, 2448949367u, 1612499741u, 2788813686u, 2536281752u, 2912469542u, 102407879u, 2019618698u, 3962184800u, 3118650594u, 3399756012u, 1622550073u, 3530439086u, 955659716u, 4004910221u, 2664021992u, 3567766446u, 497812933u, 2300552010u, 3328835739u, 99350345u, 3126601382u, 192746201u, 774329139u, 3950356154u, 3921977726u, 2213753131u, 2324398612u, 2072612425u, 1167554330u, 2498294683u, 3374073717u, 3136083800u, 233177006u, 3196666918u, 1208845613u, 1590569118u, 3597269221u, 2211951863u, 2500084472u, 1968328707u, 668399045u, 1211576176u, 3307019848u, 362351369u, 3225596053u, 946877141u, 2304779793u, 3542617658u, 2794165836u, 4059653571u, 3395470838u, 1544809092u, 3573135796u, 52379920u, 83661028u, 1421801459u, 2421746921u, 587118656u, 3503999571u, 3924932018u, 1351644144u, 863829930u, 595264484u, 570184528u, 168934003u, 1948927873u, 1621448657u, 2046425339u, 3878248416u, 2703288297u, 2607735511u, 1883147511u, 4019607111u, 2109658692u, 1469770031u, 3352303741u, 3563624700u, 2127969596u, 960036668u, 3424308206u, 741023065u, 1015732278u, 806826377u, 2659157450u, 3864985648u, 154437886u, 1510476183u, 1025644929u, 1874950055u, 2816039085u, 3507246431u, 661016183u, 288046574u, 2097497341u, 931858993u, 1056300765u, 2902665878u, 823806404u, 3351035964u, 3592989793u, 72606807u, 1012892713u, 1396853455u, 2193956488u, 426129699u, 265324306u, 687318001u, 1401270549u, 4006803251u, 2168130787u, 1973766910u, 59716898u, 861294395u, 2512274518u, 3801998947u, 2071402021u, 1990018392u, 431315488u, 255222345u, 940893977u, 2157850991u, 1776305310u, 1395878245u, 410652642u, 2116129459u, 366888936u, 3538814358u, 1573680873u, 2687725188u, 105172877u, 3654444848u, 3835936051u, 3509575440u, 3329753579u, 603645505u, 3222601606u, 3952214776u, 2186567886u, 3306205269u, 1745322498u, 3191595861u, 1706348776u, 1409817927u, 120701566u, 2294132868u, 119818151u, 3739190081u, 1518639231u, 99017623u, 1644159434u, 3483812853u, 937744649u, 3482499197u, 2005082423u, 3915638911u, 2910278199u, 1203172221u, 709019160u, 1136978814u, 1570961786u, 944066259u, 778786403u, 3619974269u, 1614943477u, 4086672455u, 760182944u, 634054656u, 2787293515u, 4093366957u, 1089469174u, 2067788035u, 2368598293u, 1701059714u, 1664793601u, 3316203973u, 1110195123u, 20192450u, 385509584u, 339921664u, 1653882790u, 2952871668u, 544766142u, 3591033659u, 2663603222u, 4003665398u, 1003438974u, 3336402165u, 314176302u, 3618844189u, 2512865378u, 1587672183u, 227337253u, 661635726u, 2914804291u, 2246950215u, 3469500301u, 63961914u, 3082264020u, 890797170u, 709541191u, 1947006149u, 34820519u, 2559067091u, 2612290298u, 130413448u, 1140426443u, 2054611304u, 2897204725u, 1486904940u, 3369496012u, 1704151688u, 476186353u, 339990513u, 3840416249u, 1628871684u, 826726276u, 2570551562u, 4048891913u, 244753243u, 3124777169u, 422848446u, 3950866707u, 3335530213u, 2381998739u, 319603014u, 3037370221u, 860445376u, 429680601u, 2084389442u, 2689893577u, 3653297564u, 2460755067u, 2287272022u, 6315872u, 3958347096u, 1979790208u, 2159417049u, 110387346u, 1528322418u, 2573815622u, 2452161803u, 2186206470u, 2115263251u, 373107293u, 1711305102u, 1943879766u, 1305052336u, 764290282u, 3181522563u, 1079975277u, 2054565421u, 3006037500u, 1438012790u, 840574175u, 1019139749u, 917993890u, 3217398596u, 1955129027u, 1251421866u, 2498266004u, 1394094202u, 2593526212u, 764491067u, 657379232u, 3020975325u, 2876949175u, 2418964714u, 1041104797u, 27913790u, 721042862u, 1294795489u, 512412312u, 2494129987u, 962646753u, 2554397588u, 1398023705u, 3514721075u, 1366880278u, 1595353353u, 3819122385u, 375178175u, 2312896938u, 2724823096u, 689962538u, 443453906u, 140957129u, 712099659u, 4071579745u, 1736557147u, 1273782706u, 3240212647u, 3147642832u, 3540925377u, 663373886u, 3498653155u, 559950631u, 2396993938u, 3992788992u, 2220803267u, 840763485u, 1330868u, 59774256u, 725253441u, 3597389682u, 4036965739u, 1903666950u, 2461758956u, 1954555387u, 2611831370u, 3974265860u, 3140426331u, 174877013u, 143085368u, 1808980382u, 361823608u, 1215230331u, 785211271u, 671387762u, 267842637u, 1730952584u, 2453854079u, 220998419u, 1358160810u, 1793577888u, 859120256u, 1524226570u, 3232629005u, 652256546u, 2629499773u, 3441947926u, 1916430652u, 2912647361u, 1728680937u, 3745075718u, 3517210711u, 3654703007u, 1175751771u, 200593716u, 2643927041u, 3944837659u, 3297434173u, 566794257u, 503308494u, 1555828905u, 22911565u, 2129168524u, 164780786u, 3606292731u, 3340710272u, 4063669126u, 2064604279u, 3774871076u, 2917167740u, 3296654003u, 337500877u, 1552593524u, 3544378752u, 665708624u, 1447896778u, 2416951207u, 3768142166u, 442771279u, 3807844445u, 2544829129u, 4024718322u, 228409975u, 165669943u, 3545657988u, 3775995426u, 3609654307u, 3560710545u, 846849902u, 3999385969u, 2960093914u };

        /// <summary>
        /// Consistency check: a hand whose Shanten is above 0 should have no waiting tiles, so each
        /// tile index 0 to 46 with a non-zero WaitTiles entry is logged as an anomaly.
        /// </summary>
        public static void ReportWaitingTiles(FogSource source)
        {
            HandAnalyzer analyzer = source.Hand;
            if (analyzer.Shanten > 0)
            {
                for (int tile = 0; tile < 47; tile++)
                {
                    if (analyzer.WaitTiles[tile] != 0)
                    {
                        AppendLogFile("### テンパイでないのに形式あがり待牌が有る" + tile);
                    }
                }
            }
        }

        public static void LogTrace(int value)
        {
            AppendLogFile("#トレース = " + value);
        }

        /// <summary>
        /// Tile values are reduced modulo 64 before indexing Names, so only the low six bits choose
        /// the name. The tiles at the wall's StartIndex and StartIndex + 1 are logged beside the
        /// drawn one.
        /// </summary>
        public static void LogDrawnTile(int tile)
        {
            int drawn = tile % 64;
            int first = Game.tileWall.Tiles[Game.tileWall.StartIndex] % 64;
            int second = Game.tileWall.Tiles[Game.tileWall.StartIndex + 1] % 64;
            AppendLogFile("#ツモ牌 = " + TileTables.TileSets.Names[drawn] + "  " + TileTables.TileSets.Names[first] + "  " + TileTables.TileSets.Names[second]);
        }

        public static void LogRinshanTile(int tile)
        {
            int drawn = tile % 64;
            AppendLogFile("#嶺上ツモ牌 = " + TileTables.TileSets.Names[drawn]);
        }

        /// <summary>
        /// Logs only when both the seat and the tile equal their break values; tile indexes Names
        /// directly, without the modulo 64 step the other loggers apply.
        /// </summary>
        public static void LogDebugBreak(int seat, int breakSeat, int tile, int breakTile)
        {
            if (seat == breakSeat && tile == breakTile)
            {
                AppendLogFile("### デバック停止 席NO=" + seat + " 牌=" + TileTables.TileSets.Names[tile]);
            }
        }

        /// <summary>
        /// Local time as month/day followed by 24-hour hours:minutes:seconds, with no year.
        /// </summary>
        public static string Timestamp()
        {
            return DateTime.Now.ToString("MM/dd HH:mm:ss");
        }

        /// <summary>
        /// Round numbers above 15 wrap into the last four labels by round % 4 + 12, e.g. round 17
        /// gives index 13 and round 20 gives index 12.
        /// </summary>
        public static string GetWindLabel()
        {
            int round = Game.gameTable.KyokuNumber;
            if (round > 15)
            {
                round = round % 4 + 12;
            }
            return windLabels[round];
        }

        /// <summary>
        /// Text longer than two characters whose second character is 'x' is read as hexadecimal,
        /// e.g. "0x1F" gives 31. Anything else is read as decimal, and text that does not parse
        /// gives 0 because TryParse sets value to 0 on failure.
        /// </summary>
        public static int ParseNumber(string text)
        {
            int value;
            if (text.Length > 2 && text[1] == 'x')
            {
                value = Convert.ToInt32(text, 16);
            }
            else
            {
                int.TryParse(text, out value);
            }
            return value;
        }

        //Windows 形式（\ 区切り）のファイル名を、この環境の区切り文字に直す
        public static string LocalPath(string fileName)
        {
            return fileName.Replace('\\', Path.DirectorySeparatorChar);
        }

        //int 配列の各要素のバイト順を入れ替える（ビッグエンディアンのファイルを読んだとき）
        public static void SwapByteOrder(int[] values, int count)
        {
            // Example: 0x11223344 becomes 0x44332211. Entries from index count onward are left as
            // they are.
            for (int i = 0; i < count; i++)
            {
                uint v = (uint)values[i];
                values[i] = (int)((v >> 24) | ((v >> 8) & 0xFF00u) | ((v << 8) & 0xFF0000u) | (v << 24));
            }
        }

        /// <summary>
        /// Lets a run start with an empty log; nothing happens when the file does not exist.
        /// </summary>
        public static void DeleteLogFile()
        {
            if (File.Exists(LogFileName))
            {
                File.Delete(LogFileName);
            }
        }

        /// <summary>
        /// In auto-play the text goes through AppendLogFile, so it reaches the file and the logger
        /// only when Game.mahjongLog is set. Otherwise it always goes to the logger.
        /// </summary>
        public static void WriteLog(string text)
        {
            if (Game.autoPlay)
            {
                AppendLogFile(text);
                return;
            }
            Game.logger.LogInfo(text);
        }

        public static void AppendLogFile(string text)
        {
            // When logging is off, the text reaches neither the logger nor the file.
            if (!Game.mahjongLog)
            {
                return;
            }
            Game.logger.LogInfo(text);
            // Converted after the logger call, so the logger sees the original line breaks and the
            // file gets CR LF.
            text = text.Replace("\n", "\r\n");
            // Opens, appends and closes the file on every call; FileMode.Append creates the file
            // when it is missing.
            using (FileStream stream = new FileStream(LogFileName, FileMode.Append))
            using (StreamWriter writer = new StreamWriter(stream, Encoding.GetEncoding("Shift_JIS")))
            {
                writer.WriteLine(text);
            }
        }

        /// <summary>
        /// source splits into its last decimal digit (level) and the rest (group), e.g. 92 gives
        /// group 9 and level 2. Group 0 logs by mode: 0 and 1 as plain info, 2 as info prefixed
        /// with the source, and 3 as prefixed detail. Group 9 logs by level: 0, 1 and 3 as status,
        /// and 2 as detail. Any other group logs only in mode 3, as prefixed detail; unlisted
        /// combinations are dropped.
        /// </summary>
        public static void LogAiMessage(int source, int mode, string text)
        {
            int level = source % 10;
            int group = source / 10;
            UdpLogger logger = Game.logger;
            if (group == 0)
            {
                if (mode == 0 || mode == 1)
                {
                    logger.LogInfo(text);
                }
                else if (mode == 2)
                {
                    logger.LogInfo("AI=" + source + " :" + text);
                }
                else if (mode == 3)
                {
                    logger.LogDetail("AI=" + source + " :" + text);
                }
            }
            else if (group == 9)
            {
                if (level == 0 || level == 1 || level == 3)
                {
                    logger.LogStatus(text);
                }
                else if (level == 2)
                {
                    logger.LogDetail(text);
                }
            }
            else if (mode == 3)
            {
                logger.LogDetail("AI=" + source + " :" + text);
            }
        }

        /// <summary>
        /// Sets the first count entries to 0. If that throws, for example because count exceeds the
        /// array length, the method name is written to ErrorLog and the same exception is rethrown.
        /// </summary>
        public static void ClearArray(int count, int[] values)
        {
            try
            {
                for (int i = 0; i < count; i++)
                {
                    values[i] = 0;
                }
            }
            catch (Exception)
            {
                ErrorLog.Write("広域関数.", MethodBase.GetCurrentMethod().Name);
                throw;
            }
        }

        /// <summary>
        /// Matches a player against the debug selection held in Game. A player whose DiscardCount
        /// is above Game.selectedIndex never matches. Otherwise it matches when its seat equals any
        /// of the four seat indexes in Game, or its current character kind equals any of Game.tileA
        /// to tileD.
        /// </summary>
        public static bool IsDebugTarget(FogSource source)
        {
            if (source.DiscardCount > Game.selectedIndex)
            {
                return false;
            }
            int seat = source.Seat;
            if (seat == Game.hoverIndex || seat == Game.pressedIndex || seat == Game.targetIndex || seat == Game.lastIndex)
            {
                return true;
            }
            TileCodes.CardData code = source.CurrentCharacter.Kind;
            return code == Game.tileA || code == Game.tileB || code == Game.tileC || code == Game.tileD;
        }

        public static void Placeholder(int value)
        {
        }
    }
}
