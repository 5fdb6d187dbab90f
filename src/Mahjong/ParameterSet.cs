/*
 * Parses one comma-separated config line into up to 15 fields, each stored four ways: as text, and
 * as int, uint and float derived from the same parsed number. Field 0 is the entry's name. The
 * typed getters index the arrays by ConfigField: GetString and GetIntOrNegative return null or -1
 * for fields past the parsed count, while GetInt, GetUInt and GetFloat log that case and still
 * read the array. The setters overwrite one slot without changing the count.
 */
using System;

namespace Mahjong
{
    /*******************************************
     * 設定用ファイルのデータを記録する
     ******************************************/
    public class ParameterSet
    {
        /// <summary>
        /// 最大パラメータ数
        /// </summary>
        const int MaxParameters = 15;

        /// <summary>
        /// パラメーター番号の数
        /// </summary>
        ConfigField parameterCount;
        /// <summary>
        /// データ名
        /// </summary>
        string dataName;
        /// <summary>
        /// 文字型のデータ列
        /// </summary>
        string[] strings;
        /// <summary>
        /// 実数型のデータ列
        /// </summary>
        float[] floats;
        /// <summary>
        /// 符号付き整数型のデータ列
        /// </summary>
        int[] ints;
        /// <summary>
        /// 符号なし整数型のデータ列
        /// </summary>
        uint[] uints;

        /// <summary>
        /// 設定の一行（"#キー,値,名前=値,…"）を読む
        /// </summary>
        /// <param name="line">設定行</param>
        public ParameterSet(string line)
        {
            strings = new string[MaxParameters];
            floats = new float[MaxParameters];
            ints = new int[MaxParameters];
            uints = new uint[MaxParameters];

            // Items beyond the fifteenth are dropped.
            string[] items = line.Split(',');
            int count = Math.Min(items.Length, MaxParameters);
            for (int i = 0; i < MaxParameters; i++)
            {
                // Every slot starts as empty text, so slots that were not parsed read as null
                // through GetString; numeric slots past the count stay 0.
                strings[i] = "";
            }
            for (int i = 0; i < count; i++)
            {
                // "幅=792" の様に名前が付いていれば値は = の後
                string item = items[i].Trim();
                // Only the text after the first '=' is kept, so "幅=792" stores "792", and an item
                // like "a=b=c" keeps "b=c".
                int eq = item.IndexOf('=');
                if (eq >= 0)
                {
                    item = item.Substring(eq + 1).Trim();
                }
                strings[i] = item;

                // 数値（0x で始まれば１６進、数値でなければ０）
                ints[i] = DebugLog.ParseNumber(item);
                // unchecked reinterprets the bits, so -1 becomes 4294967295 in uints while floats
                // gets -1.
                uints[i] = unchecked((uint)ints[i]);
                floats[i] = ints[i];
            }
            // The field count is the number of items read, and the getters use it as their valid
            // range.
            parameterCount = (ConfigField)count;
            dataName = strings[0];
        }

        /// <summary>
        /// 文字列型のデータ取得（パラメータ番号は０番目）
        /// </summary>
        /// <returns>当該パラメータ</returns>
        public string GetName()
        {
            return strings[0];
        }

        /// <summary>
        /// 文字列型のデータ取得
        /// </summary>
        /// <param name="field">パラメータ番号</param>
        /// <returns>当該パラメータ</returns>
        public string GetString(ConfigField field)
        {
            // Fields at or past the count and empty items both return null.
            if (field < 0 || field >= parameterCount)
            {
                return null;
            }
            if (strings[(int)field] == "")
            {
                return null;
            }
            return strings[(int)field];
        }

        /// <summary>
        /// 符号を持たない整数型のデータ取得
        /// </summary>
        /// <param name="field">パラメータ番号</param>
        /// <returns>当該パラメータ</returns>
        public uint GetUInt(ConfigField field)
        {
            // An out-of-range field is only logged and the array is still read, so a field between
            // the count and 14 returns 0, and one outside 0…14 throws IndexOutOfRangeException.
            if (field < 0 || field >= parameterCount)
            {
                object[] parts = new object[4];
                parts[0] = "getNoUIntに指定のパラメータ番号が異常です。no=";
                parts[1] = field;
                parts[2] = " prmNo=";
                parts[3] = parameterCount;
                ErrorLog.Write(String.Concat(parts));
            }
            return uints[(int)field];
        }

        /// <summary>
        /// 符号付きの整数型のデータ取得
        /// </summary>
        /// <param name="field">パラメータ番号</param>
        /// <returns>当該パラメータ</returns>
        public int GetInt(ConfigField field)
        {
            // Logs and reads the array in the same way as GetUInt.
            if (field < 0 || field >= parameterCount)
            {
                object[] parts = new object[4];
                parts[0] = "getNoIntに指定のパラメータ番号が異常です。no=";
                parts[1] = field;
                parts[2] = " prmNo=";
                parts[3] = parameterCount;
                ErrorLog.Write(String.Concat(parts));
            }
            return ints[(int)field];
        }

        /// <summary>
        /// 符号付きの整数型のデータ取得
        /// </summary>
        /// <param name="field">パラメータ番号</param>
        /// <returns>当該パラメータ</returns>
        public int GetIntOrNegative(ConfigField field)
        {
            if (field < 0 || field >= parameterCount)
            {
                // -1 marks only a missing field; a present field is converted back from uint, so a
                // configured negative number also comes back negative.
                return -1;
            }
            return (int)uints[(int)field];
        }

        /// <summary>
        /// 実数型のデータ取得
        /// </summary>
        /// <param name="field">パラメータ番号</param>
        /// <returns>当該パラメータ</returns>
        public float GetFloat(ConfigField field)
        {
            if (field < 0 || field >= parameterCount)
            {
                object[] parts = new object[4];
                parts[0] = "getNoFloatに指定のパラメータ番号が異常です。no=";
                parts[1] = field;
                parts[2] = " prmNo=";
                parts[3] = parameterCount;
                ErrorLog.Write(String.Concat(parts));
            }
            return floats[(int)field];
        }

        /// <summary>
        /// コンマ付き文字列出力
        /// </summary>
        /// <returns></returns>
        public string JoinStrings()
        {
            string text;
            int i;
            text = "";
            // Joins the first count strings with commas; when the count is 0 the loop is skipped
            // and the result is strings[0], which is empty.
            for (i = 0; i < (int)parameterCount - 1; i++)
            {
                text = text + strings[i] + ",";
            }
            text += (strings[i]);
            return text;

        }

        /// <summary>
        /// 文字列要素に値をセットする。
        /// </summary>
        /// <param name="field"></param>
        /// <param name="str"></param>
        public void SetString(ConfigField field, string str)
        {
            // Setting a field at or past the count does not extend it, so GetString still returns
            // null for that field, and the numeric arrays are not updated.
            this.strings[(int)field] = str;
        }

        /// <summary>
        /// 整数要素に値をセットする
        /// </summary>
        /// <param name="field"></param>
        /// <param name="value"></param>
        public void SetUInt(ConfigField field,uint value)
        {
            // All three numeric arrays are kept in step, but the text array is not.
            this.floats[(int)field] = (float)value;
            this.uints[(int)field] = value;
            this.ints[(int)field] = (int)value;
        }

        public void SetFloat(ConfigField field, float value)
        {
            this.floats[(int)field] = value;
            this.uints[(int)field] = (uint)value;
            this.ints[(int)field] = (int)value;
        }


        /// <summary>
        /// データをログファイル出力する
        /// </summary>
        public void Dump()
        {
            try
            {
                string str;
                // Only the entry name is logged, not the values.
                str = "-----パラメータ:" + dataName;
                Game.logger.LogStatus(str);

            }
            catch (Exception e)
            {
                ErrorLog.Write(base.ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name);
                throw e;
            }
        }
    }
}
