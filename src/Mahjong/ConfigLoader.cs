/*
 * Builds a sorted table of ParameterSet entries keyed by name, first from the built-in
 * CharacterData.CharacterRecords and then from the Shift_JIS file at Game.configPath. A file entry
 * with the same name replaces the built-in one. Load stops early if the scene manager has left the
 * Running phase, and each pass stops once the main form asks to exit. Only file lines go through
 * ApplyEntry, which reacts to one setting that switches both game logs together. FindEntry looks
 * entries up by bare name.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Text;

namespace Mahjong
{
	/// <summary>
	/// 設定の読込
	/// </summary>
	public class ConfigLoader
	{
		/// <summary>保存変数</summary>
        public System.Collections.SortedList ConfigEntries = new System.Collections.SortedList(256);

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ConfigLoader()
		{
		}

		/// <summary>
		/// CFG取得
		/// </summary>
		public void Load()
		{
			try
			{
				if( Game.sceneManager.State != GamePhase.Running )
				{
					return;
				}

				this.LoadBuiltIn();

				// The phase is checked again after the built-in pass, so the file is not read once
				// the game has left Running.
				if( Game.sceneManager.State != GamePhase.Running )
				{
					return;
				}

				this.LoadFile();
			}
			catch(Exception ex)
			{
				ErrorLog.Write(this.ToString(),System.Reflection.MethodInfo.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// 内蔵データの読込
		/// </summary>
		private void LoadBuiltIn()
		{
			try
			{
				string line="";

				int i;
				for(i=0 ; i < CharacterData.CharacterRecords.Length ; i++)
				{
					line = CharacterData.CharacterRecords[i];
					// Only lines longer than four characters that begin with '#' become entries;
					// every other line is skipped.
					if( (line.Length > 4) && ( line[0] == '#' ) )
					{
						if( Game.mainForm.ExitRequested == true )
						{
							return;
						}

						ParameterSet entry = new ParameterSet(line);

						// Assigning through the SortedList indexer replaces an existing entry with
						// the same name rather than throwing, as Add would.
						ConfigEntries[ entry.GetName() ] = entry;
					}
				}
			}
			catch(Exception ex)
			{
				ErrorLog.Write(this.ToString(),System.Reflection.MethodInfo.GetCurrentMethod().Name);
				throw ex;
			}
		}

		/// <summary>
		/// 設定ファイルの読込
		/// </summary>
		private void LoadFile()
		{
            System.IO.StreamReader reader = null;
			try
			{
                // A missing file is not an error: debug mode is switched off and only the built-in
                // entries remain.
                if( !File.Exists( Game.configPath) )
                {
                    Game.isDebug = false;
                    return;
                }

                reader = new System.IO.StreamReader(Game.configPath, System.Text.Encoding.GetEncoding("Shift_JIS"));

				string line="";

				while( (line = reader.ReadLine()) != null )
				{
					if( (line.Length > 4) && ( line[0] == '#' ) )
					{
						if( Game.mainForm.ExitRequested == true )
						{
							return;
						}

						ParameterSet entry = new ParameterSet(line);
						// Because keys collide by name, a file line overrides the built-in entry
						// of the same name.
						ConfigEntries[ entry.GetName() ] = entry;

						ApplyEntry(entry);
					}
				}
			}
			catch(Exception e)
			{
                Game.mainForm.ErrorMessage = "AI麻雀F設定.CFG ファイル読込でエラー発生";
				ErrorLog.Write(this.ToString(),System.Reflection.MethodInfo.GetCurrentMethod().Name);
				throw e;
			}
            finally
            {
                // The reader is still null when the file was missing or the constructor threw, so
                // it is closed only if opened; an early return on exit request also passes through
                // here.
                if (reader != null)
                {
                    reader.Close();
                }
            }
		}

		/// <summary>
		/// コンフィグの設定
		/// </summary>
		/// <param name="entry">設定行</param>
		private void ApplyEntry(ParameterSet entry)
		{
			// 対象項目をみて対象だったら設定処理に入る
			if(entry.GetString(ConfigField._01_固有ID)=="#麻雀log")
			{
				// Any nonzero first value enables both logs; zero disables them.
				bool enabled = ToBool( entry.GetInt(ConfigField._02_設定値1) );

				Game.mahjongLog = enabled;
				Game.wallLog = enabled;
			}
		}

		/// <summary>
		/// 値セット
		/// </summary>
		/// <param name="value">値</param>
		/// <returns>セット値</returns>
		private bool ToBool( int value)
		{
			if(value==0)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// マップ要素検索
		/// </summary>
		/// <param name="key">検索要素文字列</param>
		/// <returns>マップ　＝　設定</returns>
		public ParameterSet FindEntry(string key)
		{
			// Stored keys keep the leading '#' from their line, so callers pass the bare name; an
			// unknown key gives null from SortedList, and the cast keeps it null.
			return (ParameterSet)ConfigEntries[ "#" + key ];
		}
	}
}
