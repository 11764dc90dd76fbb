using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using NAudio.Wave;

namespace App
{
    public partial class MediaPlayer
    {
        public partial class Actions
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			public object RunFlow(bool forceUpdate = false, bool start = false, bool cancel = false)
			{
				bool completed = IsCompleted;
				// Rising edge only: IsReady2 is set once, on the frame completion first becomes
				// true, because hasAudio holds the previous frame's completion value.
				if (completed && !hasAudio)
				{
					IsReady2 = true;
				}
				hasAudio = completed;
				if (isEnabled && cancel)
				{
					isEnabled = false;
				}
				if (start)
				{
					ProcessEntries(false);
				}
				// The busy overlay is drawn every frame until StatusCode drops to zero, Back is
				// pressed, or X is confirmed; a zero status ends it before anything is drawn.
				if (IsBusy)
				{
					ProcessEntries(false);
					if (StatusCode == 0.0)
					{
						IsBusy = false;
						return false;
					}
					DrawBox(0.5, 0.5, 0.8, 0.8, Color.FromArgb(180, 0, 0, 0));
					Trainer.MenuScreen.DrawText(Caption, 0.5, 0.3, GetWhiteColor(), true, true, 0.3, 0, true, 80);
					if (!isPlaying && !IsReady && IsKeyPressed(ForwardKey))
					{
						TryDispatch();
					}
					if (Engine.NativeCalls.IsKeyJustPressed(Keys.X) && Evaluate(GetStatusText2()))
					{
						// This one-second wait blocks the script thread, so the game keeps running
						// but this script draws nothing during it.
						Script.Wait(1000);
						IsBusy = false;
					}
					Trainer.MenuScreen.DrawText(GetLocalizedString(57684), 0.75, 0.15, default(Color), false, true, 0.3, 0, true, 80);
					if (!IsReady)
					{
						Trainer.MenuScreen.DrawText(ConcatThree(Localization.HashLookup.Get(57736), FormatMenuKey(), GetLocalizedString(57820)), 0.5, 0.485, GetWhiteColor(), true, true, 0.3, 0, true, 80);
						Trainer.MenuScreen.DrawText(GetLocalizedString(57894), 0.5, 0.52, Color.White, true, true, 0.3, 0, true, 80);
					}
					else
					{
						ToBool(Engine.NativeCalls.ShowPrompt(GetStatusText(), "", false, (string)GetLocalizedString(16620), true, 0.3, 0, 80, (string)GetLocalizedString(16628), 0));
					}
					if (IsKeyPressed(Keys.Back))
					{
						IsReady2 = false;
						IsBusy = false;
					}
				}
				// Starting only sticks when there is a non-zero status; with zero it falls through
				// to the normal interval check below.
				if (start && StatusCode != 0.0)
				{
					IsBusy = true;
					ProcessItems();
					return true;
				}
				// Nothing below runs unless completion is seen this frame or IsReady2 was latched
				// earlier.
				if (!completed && !IsReady2)
				{
					return false;
				}
				ProcessEntries(false);
				if (StatusCode == 0.0)
				{
					return false;
				}
				// The interval uses the Minutes component of the process's CPU time, not
				// wall-clock time, so it wraps at 60 and only advances while the process is
				// consuming CPU. With Level 5, minutes 0, 5, 10 and so on count as due.
				TimeSpan processorTime = ((Process)CurrentProcess()).TotalProcessorTime;
				double minutes = processorTime.Minutes;
				// If Level is zero, minutes % Level is NaN, so the interval only triggers through
				// isSeeking or a forced update while looping.
				bool onInterval = minutes % Level == 0.0 || isSeeking || (forceUpdate && isLooping);
				// targetRate remembers the minute already handled, so a due minute fires once
				// rather than on every frame within that minute.
				if (onInterval && (targetRate != minutes || forceUpdate || isSeeking))
				{
					isSeeking = false;
					targetRate = minutes;
					// After a pause has expired, isVisible makes the next due minute be skipped
					// once.
					if (minutes % Level == 0.0 && isVisible)
					{
						isVisible = false;
						return false;
					}
					if (isEnabled)
					{
						IsReady2 = false;
						return true;
					}
					if (isPaused)
					{
						return true;
					}
					ProcessItems();
					// balanceLevel is reset to zero here, so the pause countdown below measures
					// from process start unless it is set elsewhere.
					balanceLevel = 0;
					isLooping = true;
					isActive = true;
					if (!isPlaying)
					{
						Engine.NativeCalls.SetPedFlags(GetPlayerCharacter(Game.Player), true, true);
						DetachEntity(GetPlayerCharacter(Game.Player));
						ClearPedTasks(GetPedTask(GetPlayerCharacter(Game.Player)));
						SetEntityFrozen(GetPlayerCharacter(GetPlayer()), false);
						// Yield one frame so the detach, task clear and unfreeze take effect
						// before the following native calls act on the ped.
						Script.Wait(0);
						CallNative(unchecked((Hash)(-5116459798881995739L)), new InputArgument[] { (InputArgument)PedToArgument(GetPlayerCharacter(GetPlayer())) });
						GameplayCamera.StopShaking();
						Engine.NativeCalls.PlayAnimation(GetPlayerCharacter(GetPlayer()), Localization.HashLookup.Get(58078), GetLocalizedString(58108), 8.0, Engine.NativeCalls.AnimFlags.Normal, false, 1.0, 0.0, true);
						Function.Call<bool>((Hash)3423943577717663365L, new InputArgument[] { (string)GetLocalizedString(58144), (InputArgument)IntToArgument(0) });
						Function.Call<bool>(unchecked((Hash)(-143271042976408167L)), new InputArgument[] { (InputArgument)StringToArgument(GetLocalizedString(58144)), (InputArgument)IntToArgument(0) });
						Function.Call<bool>((Hash)8306253829043839218L, new InputArgument[] { (InputArgument)StringToArgument(GetLocalizedString(58144)), (InputArgument)IntToArgument(0) });
						WaitMilliseconds(0);
						InvokeWithArgs(-1, GetLocalizedString(58178), GetPlayerCharacter(GetPlayer()), GetLocalizedString(58144));
						Engine.NativeCalls.AttachProp(Game.Player.Character, Localization.HashLookup.Get(49978), GetLocalizedString(45392), new Vector3(0.1f, -0.1f, -0.1f), new Vector3(90f, 0f, 0f), 1.0, 1.0);
					}
				}
				if (!isLooping)
				{
					return isLooping;
				}
				int elapsedSeconds = 0;
				if (isPaused)
				{
					processorTime = ((Process)CurrentProcess()).TotalProcessorTime;
					// Seconds of CPU time since balanceLevel; a checked cast throws if the rounded
					// value is outside the int range.
					elapsedSeconds = checked((int)Math.Round(processorTime.TotalSeconds - balanceLevel));
					// The pause lasts 50 seconds of CPU time; after it expires, looping stops and
					// the next due minute is skipped once through isVisible.
					if (elapsedSeconds > 50)
					{
						balanceLevel = 0;
						isPaused = false;
						isLooping = false;
						isVisible = true;
					}
				}
				// Returns before drawing if the menu was dismissed with Back and nothing re-armed
				// it.
				if (!isActive && !IsReady2)
				{
					return isLooping;
				}
				DrawBox(0.5, 0.5, 0.8, 0.8, MakeColor(180, 0, 0, 0));
				Trainer.MenuScreen.DrawText(Caption, 0.5, 0.3, Color.White, true, true, 0.3, 0, true, 80);
				if (IsKeyPressed(ForwardKey))
				{
					TryDispatch();
				}
				if (Engine.NativeCalls.IsKeyJustPressed(Keys.X) && Evaluate(GetStatusText2()))
				{
					WaitMilliseconds(1000);
				}
				if (isPaused)
				{
					// Countdown text: 50 - elapsedSeconds, so 12 elapsed seconds shows 38.
					Trainer.MenuScreen.DrawText(ConcatTwo(GetLocalizedString(58200), IntToText(checked(50 - elapsedSeconds))), 0.5, 0.5, Color.White, true, true, 0.3, 0, true, 80);
				}
				else if (isPlaying)
				{
					Trainer.MenuScreen.DrawText(GetLocalizedString(58226), 0.5, 0.5, Color.White, true, true, 0.3, 0, true, 80);
					if (IsKeyPressed(Keys.F))
					{
						HandleShortcut();
					}
				}
				else
				{
					// Clearing IsBusy here keeps the busy overlay from also drawing next frame
					// while this menu is shown.
					IsBusy = false;
					Trainer.MenuScreen.DrawText(GetLocalizedString(57684), 0.75, 0.15, default(Color), false, true, 0.3, 0, true, 80);
					if (IsReady)
					{
						Trainer.MenuScreen.DrawText(GetStatusText(), 0.5, 0.5, GetWhiteColor(), true, true, 0.3, 0, true, 80);
					}
					else if (!IsComplete && Level > 0)
					{
						Trainer.MenuScreen.DrawText(ConcatThree(GetLocalizedString(58312), FormatVolume(), GetLocalizedString(58374)), 0.5, 0.375, Color.White, true, true, 0.3, 0, true, 80);
						Trainer.MenuScreen.DrawText(ConcatThree(GetLocalizedString(58410), FormatMenuKey(), GetLocalizedString(58448)), 0.5, 0.425, Color.White, true, true, 0.3, 0, true, 80);
						Trainer.MenuScreen.DrawText(ConcatThree(GetLocalizedString(58528), FormatUpKey(), GetLocalizedString(58564)), 0.5, 0.47, Color.White, true, true, 0.3, 0, true, 80);
						Trainer.MenuScreen.DrawText(GetLocalizedString(58696), 0.5, 0.5, Color.White, true, true, 0.3, 0, true, 80);
						Trainer.MenuScreen.DrawText(Localization.HashLookup.Get(58794), 0.5, 0.525, GetWhiteColor(), true, true, 0.3, 0, true, 80);
						if (HasTimeout)
						{
							Trainer.MenuScreen.DrawText(ConcatArray(new string[]
							{
								(string)GetLocalizedString(58964),
								FormatDownKey(),
								(string)GetLocalizedString(59000),
								(string)IntToText(Retries),
								(string)GetLocalizedString(59086)
							}), 0.5, 0.57, Color.White, true, true, 0.3, 0, true, 80);
						}
						if (AllowInput)
						{
							Trainer.MenuScreen.DrawText(ConcatThree(GetLocalizedString(59100), FormatExtraKey(), GetLocalizedString(59154)), 0.5, 0.625, GetWhiteColor(), true, true, 0.3, 0, true, 80);
						}
						else if (!IsActive2)
						{
							Trainer.MenuScreen.DrawText(ConcatTwo(GetLocalizedString(59222), InputState), 0.5, 0.625, GetWhiteColor(), true, true, 0.3, 0, true, 80);
						}
					}
					else
					{
						Trainer.MenuScreen.DrawText(ConcatArray(new string[]
						{
							Localization.HashLookup.Get(59264),
							(string)Replacement,
							(string)GetLocalizedString(59304),
							FormatVolume(),
							(string)GetLocalizedString(59338)
						}), 0.5, 0.5, Color.White, true, true, 0.3, 0, true, 80);
						if (!IsComplete)
						{
							Trainer.MenuScreen.DrawText(ConcatThree(GetLocalizedString(59368), FormatMenuKey(), Localization.HashLookup.Get(57820)), 0.5, 0.55, GetWhiteColor(), true, true, 0.3, 0, true, 80);
							Trainer.MenuScreen.DrawText(ConcatThree(GetLocalizedString(58528), FormatDownKey(), Localization.HashLookup.Get(59404)), 0.5, 0.595, GetWhiteColor(), true, true, 0.3, 0, true, 80);
							if (AllowInput)
							{
								Trainer.MenuScreen.DrawText(ConcatThree(Localization.HashLookup.Get(59100), FormatExtraKey(), Localization.HashLookup.Get(59154)), 0.5, 0.65, GetWhiteColor(), true, true, 0.3, 0, true, 80);
							}
							else if (!IsActive2)
							{
								Trainer.MenuScreen.DrawText(ConcatTwo(GetLocalizedString(59222), InputState), 0.5, 0.65, GetWhiteColor(), true, true, 0.3, 0, true, 80);
							}
						}
						else
						{
							Trainer.MenuScreen.DrawText(ConcatThree(GetLocalizedString(59456), FormatMenuKey(), GetLocalizedString(57820)), 0.5, 0.55, Color.White, true, true, 0.3, 0, true, 80);
							if (!IsActive2)
							{
								Trainer.MenuScreen.DrawText(GetLocalizedString(59472), 0.5, 0.6, GetWhiteColor(), true, true, 0.3, 0, true, 80);
								Trainer.MenuScreen.DrawText(GetLocalizedString(59524), 0.5, 0.625, Color.White, true, true, 0.3, 0, true, 80);
							}
						}
					}
				}
				Trainer.MenuScreen.DrawText(GetLocalizedString(57894), 0.5, 0.75, Color.White, true, true, 0.3, 0, true, 80);
				// Key handlers are checked in this order and each returns, so only one action runs
				// per frame even if several keys are held.
				if (!IsReady && Level > 0 && IsKeyPressed(BackwardKey))
				{
					IsReady2 = false;
					DownloadUpdate();
					return isLooping;
				}
				if (HasTimeout && IsKeyPressed(DownKey))
				{
					IsReady2 = false;
					string mediaName = GetMediaName();
					// The entry is accepted only if Evaluate returns true for the built string,
					// which includes the shuffled Identity, the media name and Details.
					bool accepted = Evaluate((string)ConcatArray(new string[]
					{
						(string)GetLocalizedString(59632),
						ShuffleCharacters((string)Identity),
						(string)GetLocalizedString(59788),
						mediaName,
						(string)GetLocalizedString(59806),
						(string)Details
					}));
					if (accepted)
					{
						Engine.NativeCalls.ShowPrompt(GetLocalizedString(59830), (string)Caption, false, (string)GetLocalizedString(16620), true, 0.3, 0, 80, (string)GetLocalizedString(16628), 0);
					}
					return isLooping;
				}
				if (AllowInput && IsKeyPressed(ExtraKey))
				{
					IsReady2 = false;
					bool ran = TryRunEntries();
					if (ran)
					{
						Script.Wait(1000);
						Engine.NativeCalls.ShowPrompt(GetLocalizedString(60038), (string)Caption, false, (string)GetLocalizedString(16620), true, 0.3, 0, 80, Localization.HashLookup.Get(16628), 0);
					}
					return isLooping;
				}
				// Back sets isEnabled, so the next call with cancel clears it. isActive is kept
				// while paused, so the countdown stays visible.
				if (IsKeyPressed(Keys.Back))
				{
					isEnabled = true;
					IsReady2 = false;
					if (!isPaused)
					{
						isActive = false;
					}
				}
				return isLooping;
			}
		}
	}
}
