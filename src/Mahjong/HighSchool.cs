/*
 * Holds one school: an id, a name and a fixed five-slot member array filled from a resource entry.
 * Load looks the entry up by key and fills each slot either by the name stored in the entry or,
 * when that name is null, with a character picked by the config. Name returns the stored name as
 * is, while DisplayName appends the school suffix on read and stores its value unchanged.
 */
using System;
using System.Reflection;

using TileCodes;
using MahjongCore;

namespace Mahjong
{
    /// <summary>
    /// 高校のクラス
    /// </summary>
    public class HighSchool
    {
        private TeamId school;
        private string name;
        private bool loaded;
        private Character[] members;

        //------------------------------------------------------------
        //プロパティ
        //------------------------------------------------------------

        /// <summary>校ID</summary>
        public TeamId School{ get { return school; } set { school = value; } }
        
        /// <summary>校名</summary>
        public string Name{ get { return name; } }
        
        /// <summary>校名</summary>
        public string DisplayName{ get { return name+"高校"; } set { name = value; } }
        
        public bool IsLoaded{ get { return loaded; } set { loaded = value; } }
        
        /// <summary>キャラ配列</summary>
        public Character[] Members{ get { return members; } set { members = value; } }
        
        //------------------------------------------------------------
        //------------------------------------------------------------

        /// <summary>コンストラクタ</summary>
        public HighSchool()
        {
            // members always has five slots. They stay null until Load finds an entry, so
            // GetMemberType must follow a successful Load.
            this.loaded = false;
            this.members = new Character[5];
        }

        public TeamId GetSchool()
        {
            return this.school;
        }

        public CardData GetMemberType( int index )
        {
            // index must be 0 to 4, and that slot must already be filled.
            return this.members[index].Kind;
        }

        public Character GetMember( int index )
        {
            return this.members[index];
        }

        /// <summary>データマネーから値をセットする</summary>
        /// <param name="school">校ID</param>
        /// <param name="key" >キー文字列</param>
        public void Load( TeamId school, string key )
        {
            try
            {
                // Counters are cleared before any member is picked, even when the key is not
                // found.
                Game.config.ClearCounters();
                ParameterSet data = Game.resources.FindEntry( key );
                // A missing entry leaves school, name and members unchanged, with no error.
                if( data != null ){
                    this.school = school;
                    this.name = data.GetString(ConfigField.Name);

                    // Each of the five slots follows the same rule: a null name asks the config
                    // for a character, and any other name is resolved with FindByName.
                    string memberName = data.GetString(ConfigField.Member1);
                    if (memberName == null){
                        this.members[0] = Game.config.PickCharacter();
                    }else{
                        this.members[0] = Game.config.FindByName( memberName );
                    }
                    memberName = data.GetString(ConfigField.Member2);
                    if (memberName == null){
                        this.members[1] = Game.config.PickCharacter();
                    }else{
                        this.members[1] = Game.config.FindByName( memberName );
                    }
                    memberName = data.GetString(ConfigField.Member3);
                    if (memberName == null){
                        this.members[2] = Game.config.PickCharacter();
                    }else{
                        this.members[2] = Game.config.FindByName( memberName );
                    }
                    memberName = data.GetString(ConfigField.Member4);
                    if (memberName == null){
                        this.members[3] = Game.config.PickCharacter();
                    }else{
                        this.members[3] = Game.config.FindByName( memberName );
                    }
                    memberName = data.GetString(ConfigField.Member5);
                    if (memberName == null){
                        this.members[4] = Game.config.PickCharacter();
                    }else{
                        this.members[4] = Game.config.FindByName( memberName );
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is logged with the class and method name, then rethrown to the
                // caller.
                ErrorLog.Write(this.ToString(), MethodInfo.GetCurrentMethod().Name);
                throw ex;
            }
        }
    }
}
