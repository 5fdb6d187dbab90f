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

            string[] items = line.Split(',');
            int count = Math.Min(items.Length, MaxParameters);
            for (int i = 0; i < MaxParameters; i++)
            {
                strings[i] = "";
            }
            for (int i = 0; i < count; i++)
            {
                // "幅=792" の様に名前が付いていれば値は = の後
                string item = items[i].Trim();
                int eq = item.IndexOf('=');
                if (eq >= 0)
                {
                    item = item.Substring(eq + 1).Trim();
                }
                strings[i] = item;

                // 数値（0x で始まれば１６進、数値でなければ０）
                ints[i] = DebugLog.ParseNumber(item);
                uints[i] = unchecked((uint)ints[i]);
                floats[i] = ints[i];
            }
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
        /// <param name="_f">パラメータ番号</param>
        /// <returns>当該パラメータ</returns>
        public string GetString(ConfigField _f)
        {
            if (_f < 0 || _f >= parameterCount)
            {
                return null;
            }
            if (strings[(int)_f] == "")
            {
                return null;
            }
            return strings[(int)_f];
        }

        /// <summary>
        /// 符号を持たない整数型のデータ取得
        /// </summary>
        /// <param name="_f">パラメータ番号</param>
        /// <returns>当該パラメータ</returns>
        public uint GetUInt(ConfigField _f)
        {
            if (_f < 0 || _f >= parameterCount)
            {
                object[] _e = new object[4];
                _e[0] = "getNoUIntに指定のパラメータ番号が異常です。no=";
                _e[1] = _f;
                _e[2] = " prmNo=";
                _e[3] = parameterCount;
                ErrorLog.Write(String.Concat(_e));
            }
            return uints[(int)_f];
        }

        /// <summary>
        /// 符号付きの整数型のデータ取得
        /// </summary>
        /// <param name="_f">パラメータ番号</param>
        /// <returns>当該パラメータ</returns>
        public int GetInt(ConfigField _f)
        {
            if (_f < 0 || _f >= parameterCount)
            {
                object[] _e = new object[4];
                _e[0] = "getNoIntに指定のパラメータ番号が異常です。no=";
                _e[1] = _f;
                _e[2] = " prmNo=";
                _e[3] = parameterCount;
                ErrorLog.Write(String.Concat(_e));
            }
            return ints[(int)_f];
        }

        /// <summary>
        /// 符号付きの整数型のデータ取得
        /// </summary>
        /// <param name="_f">パラメータ番号</param>
        /// <returns>当該パラメータ</returns>
        public int GetIntOrNegative(ConfigField _f)
        {
            if (_f < 0 || _f >= parameterCount)
            {
                return -1;
            }
            return (int)uints[(int)_f];
        }

        /// <summary>
        /// 実数型のデータ取得
        /// </summary>
        /// <param name="_f">パラメータ番号</param>
        /// <returns>当該パラメータ</returns>
        public float GetFloat(ConfigField _f)
        {
            if (_f < 0 || _f >= parameterCount)
            {
                object[] _e = new object[4];
                _e[0] = "getNoFloatに指定のパラメータ番号が異常です。no=";
                _e[1] = _f;
                _e[2] = " prmNo=";
                _e[3] = parameterCount;
                ErrorLog.Write(String.Concat(_e));
            }
            return floats[(int)_f];
        }

        /// <summary>
        /// コンマ付き文字列出力
        /// </summary>
        /// <returns></returns>
        public string JoinStrings()
        {
            string sm;
            int i;
            sm = "";
            for (i = 0; i < (int)parameterCount - 1; i++)
            {
                sm = sm + strings[i] + ",";
            }
            sm += (strings[i]);
            return sm;

        }

        /// <summary>
        /// 文字列要素に値をセットする。
        /// </summary>
        /// <param name="_i"></param>
        /// <param name="str"></param>
        public void SetString(ConfigField _i, string str)
        {
            this.strings[(int)_i] = str;
        }

        /// <summary>
        /// 整数要素に値をセットする
        /// </summary>
        /// <param name="_i"></param>
        /// <param name="nu"></param>
        public void SetUInt(ConfigField _i,uint nu)
        {
            this.floats[(int)_i] = (float)nu;
            this.uints[(int)_i] = nu;
            this.ints[(int)_i] = (int)nu;
        }

        public void SetFloat(ConfigField _i, float f)
        {
            this.floats[(int)_i] = f;
            this.uints[(int)_i] = (uint)f;
            this.ints[(int)_i] = (int)f;
        }


        /// <summary>
        /// データをログファイル出力する
        /// </summary>
        public void Dump()
        {
            try
            {
                string str;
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
