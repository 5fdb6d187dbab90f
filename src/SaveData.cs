/*
 * Keeps a 64-slot table of sound numbers and WAV file paths. Initialize clears every slot and
 * registers two files under fixed CommandKind numbers. Register fills a slot only when the file
 * exists under DebugLog.LocalPath. GetSoundNo and GetFileName then read the table back.
 */
using System.IO;

// 効果音（WAV）の番号とファイルの表
public class SaveData
{
    private const int WaveCount = 64;

    private string[] waveFiles = new string[WaveCount];

    //表を初期化して、対局の効果音を登録する
    public void Initialize()
    {
        for (int i = 0; i < WaveCount; i++)
        {
            this.waveFiles[i] = null;
        }
        this.Register((Mahjong.GameData.CommandKind)12, "sound\\打牌.wav");
        this.Register((Mahjong.GameData.CommandKind)14, "sound\\にゃー.wav");
    }

    //ファイルを登録して番号を返す（kind が Unset なら空き番号、読めなければ 0）
    public int Register(Mahjong.GameData.CommandKind kind, string fileName)
    {
        // A missing file gives 0, and slot 0 is never filled by the search below, so 0 can stand
        // for "not loaded".
        if (!File.Exists(Mahjong.DebugLog.LocalPath(fileName)))
        {
            return 0;
        }
        int number = (int)kind;
        if (kind == Mahjong.GameData.CommandKind.Unset)
        {
            // The search checks slots 1 to 62 for an empty slot or one already holding the same
            // name. If none matches, the loop stops at 63, and slot 63 is then overwritten.
            for (number = 1; number < WaveCount - 1; number++)
            {
                if (this.waveFiles[number] == null || this.waveFiles[number] == fileName)
                {
                    break;
                }
            }
        }
        // A kind that is not Unset is used directly as the index, so its value must be below 64 or
        // this line throws.
        this.waveFiles[number] = fileName;
        return number;
    }

    //効果音の番号から再生する音の番号へ（登録が無ければ -1）
    public int GetSoundNo(int waveNo)
    {
        // Slot 0 and empty slots are rejected just like out-of-range numbers. For example, waveNo
        // 12 after Initialize gives 12 if its file existed, and -1 otherwise.
        if (waveNo <= 0 || waveNo >= WaveCount || this.waveFiles[waveNo] == null)
        {
            return -1;
        }
        return waveNo;
    }

    /// <summary>
    /// soundNo must lie from 0 to 63 or the array index throws. An unregistered slot gives null.
    /// </summary>
    public string GetFileName(int soundNo)
    {
        return this.waveFiles[soundNo];
    }
}
