/*
 * Holds a fixed array of five HighSchool objects built in the constructor, so lookups never see
 * null. Load fills each one in index order from its settings key. The getters index that array by
 * the team value.
 */
using System;
using System.Reflection;

using TileCodes;

namespace Mahjong
{
    /// <summary>
    /// 高校（団体戦の５校）の一覧
    /// </summary>
    public class InputManager
    {
        /// <summary>
        /// 高校の数
        /// </summary>
        const int SchoolCount = 5;

        private HighSchool[] schools;

        public InputManager()
        {
            this.schools = new HighSchool[SchoolCount];
            for (int lp = 0; lp < SchoolCount; lp++)
            {
                this.schools[lp] = new HighSchool();
            }
        }

        /// <summary>
        /// 設定（キー S00～S04）から高校を読み込む
        /// </summary>
        public void Load()
        {
            try
            {
                for (int lp = 0; lp < SchoolCount; lp++)
                {
                    // The index is both the team id and the key suffix: lp 3 gives TeamId 3 and
                    // key S03.
                    this.schools[lp].Load((TeamId)lp, "S" + lp.ToString("00"));
                }
            }
            catch (Exception ex)
            {
                // Logs where the failure happened, then rethrows; schools loaded before the
                // failure keep their data.
                ErrorLog.Write(this.ToString(), MethodInfo.GetCurrentMethod().Name);
                throw ex;
            }
        }

        /// <summary>
        /// 高校を取得する
        /// </summary>
        /// <param name="team">校ID</param>
        /// <returns>高校</returns>
        public HighSchool GetSchool(TeamId team)
        {
            return this.schools[(int)team];
        }

        /// <summary>
        /// 高校名（"…高校"）を取得する
        /// </summary>
        /// <param name="team">校ID</param>
        /// <returns>高校名</returns>
        public string GetSchoolName(TeamId team)
        {
            return this.schools[(int)team].DisplayName;
        }
    }
}
