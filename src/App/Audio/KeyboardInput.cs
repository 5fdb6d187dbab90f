/*
 * Reads a single DirectInput keyboard key per call and tracks its press phase across calls, so
 * callers can tell a new press, a held key and a release apart.
 */
namespace App.Audio {
	using System.Windows.Forms;
	using Microsoft.DirectX;
	using Microsoft.DirectX.DirectInput;
	//////////////////////////////////////////////////////////////////////////
public class KeyboardInput{
	public const int PhaseNone=0;
	public const int PhaseStart=1;
	public const int PhaseRepeat=3;
	public const int PhaseEnd=2;
	//////////////////////////////////////////////////////////////////////////
	private Control window;
	private Device device;

	public KeyboardInput(Control window){
		this.window=window;
		this.device=new Device(SystemGuid.Keyboard);
		this.device.SetDataFormat(DeviceDataFormat.Keyboard);
		// Foreground, non-exclusive access means reads fail once the window loses focus.
		this.device.SetCooperativeLevel(window, CooperativeLevelFlags.Foreground | CooperativeLevelFlags.NonExclusive);
	}

	public bool ReadKey(Key key,ref int phase){
		KeyboardState keyboardState=null;
		try{
			keyboardState=this.device.GetCurrentKeyboardState();
		}catch(InputException){
			// After a failed read this loop pumps window messages and retries Acquire until it
			// succeeds; the call then returns false with phase untouched.
			while(true){
				Application.DoEvents();
				try{
					this.device.Acquire();
					break;
				}catch(InputLostException){
					continue ;
				}catch(OtherApplicationHasPriorityException){
					continue ;
				}
			}
		}
		if(null==keyboardState){
			return false;
		}
		bool pressed;
		// A press held for two polls and then released moves the phase None, Start, Repeat, End,
		// None; End lasts one poll.
		if(keyboardState[key]){
			if(phase==PhaseNone){
				phase=PhaseStart;
			} else{
				phase=PhaseRepeat;
			}
			pressed=true;
		}else{
			if((phase==PhaseStart)||(phase==PhaseRepeat)){
				phase=PhaseEnd;
			}else{
				phase=PhaseNone;
			}
			pressed=false;
		}
		return pressed;
	}
}//end class KeyboardInput
}//end namespace App.Audio
