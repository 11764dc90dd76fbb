using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace App
{
	
	public partial class MediaPlayer
	{
		
		public partial class Actions
		{
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool HandleInput(bool o = false)
			{
				// Shown for 15 seconds; later subtitles in this method replace it, so it only
				// stays up when nothing follows.
				this.ShowSubtitleFor(this.GetStatusText(), 15000);
				this.WaitMilliseconds(10);
				// First pass applies options without the second flag; the second pass with true
				// runs only when the trimmed identity is empty.
				this.ApplyOptions(o, false);
				// Unlocked when the trimmed identity matches either of two strings, or a third one
				// while Control is held down; the third check uses TrimText rather than
				// String.Trim.
				bool unlocked = Actions.CompareStrings(((string)this.Identity).Trim(), Localization.HashLookup.GetString(64242), false) == 0
					|| Actions.CompareStrings(((string)this.Identity).Trim(), this.GetLocalizedString(65334), false) == 0
					|| (Actions.CompareStrings(this.TrimText(this.Identity), Localization.HashLookup.GetString(65402), false) == 0 && Engine.NativeCalls.IsKeyPressed(Keys.ControlKey));
				// This branch skips LoadMedia, the log write and SaveState entirely and always
				// reports success.
				if (unlocked)
				{
					this.ConfigSource = Localization.HashLookup.GetString(64310);
					this.Path = this.ConfigSource;
					this.ShowSubtitleFor(this.GetLocalizedString(64336), 1500);
					try
					{
						// Menu relabelling goes through every page of every screen, and a page
						// lacking the item is skipped by the null check.
						foreach (Trainer.MenuScreen menu in this.Items)
						{
							foreach (Trainer.MenuScreen.MenuPage page in menu.Pages)
							{
								if (Actions.GetMenuItemValue(page, this.GetLocalizedString(65470)) != null)
								{
									((Trainer.MenuScreen.MenuItem)Actions.GetMenuItemValue(page, this.GetLocalizedString(65470))).Id = this.GetLocalizedString(65502);
								}
								if (Actions.GetMenuItemValue(page, this.GetLocalizedString(1346)) != null)
								{
									((Trainer.MenuScreen.MenuItem)Actions.GetMenuItemValue(page, this.GetLocalizedString(1346))).Id = this.GetLocalizedString(43690);
								}
							}
						}
					}
					catch (Exception ex)
					{
						// Any exception while relabelling is recorded and cleared at once, so a
						// partly relabelled menu still returns true.
						ProjectData.SetProjectError(ex);
						ProjectData.ClearProjectError();
					}
					return true;
				}
				if (Operators.CompareString((string)this.TrimText(this.Identity), "", false) == 0)
				{
					this.ApplyOptions(o, true);
				}
				// On a failed load the enabled state is flipped and the load retried once; if that
				// also fails the flip is undone, so IsEnabled ends where it started.
				if (!this.LoadMedia())
				{
					this.Path = this.GetLocalizedString(65198);
					GTA.UI.ShowSubtitle(Localization.HashLookup.GetString(65538), 15000);
					// ResetEntries runs after every flip so the entries match the current
					// IsEnabled value before LoadMedia is called.
					this.IsEnabled = !this.IsEnabled;
					this.ResetEntries();
					if (!this.LoadMedia())
					{
						this.IsEnabled = !this.IsEnabled;
						this.ResetEntries();
						Engine.NativeCalls.DisplayText(Localization.HashLookup.GetString(65646), (string)this.Caption, false, (string)this.GetLocalizedString(16620), true, 0.3, 0, 80, Localization.HashLookup.GetString(16628), 0);
						Engine.NativeCalls.PlaySound(this.GetLocalizedString(65646), true, true, true, "", 0);
						this.ShowSubtitle(this.GetLocalizedString(64406));
						// Failure path clears IsCompleted and pauses half a second before
						// returning false.
						this.IsCompleted = false;
						this.WaitMilliseconds(500);
						return false;
					}
				}
				string name = this.GetMediaName();
				this.WriteLog(string.Concat(new string[]
				{
					this.BuildFullMessage(),
					this.ShuffleCharacters((string)this.Identity),
					(string)this.GetLocalizedString(64360),
					(string)this.IntToText(this.Level2),
					(string)this.GetLocalizedString(64380),
					(string)this.Details,
					Localization.HashLookup.GetString(59788),
					name
				}), null, true);
				// Path is set from ConfigSource only after SaveState, and the chain below compares
				// ConfigSource against each name-plus-suffix lowercased.
				this.SaveState();
				this.Path = this.ConfigSource;
				string notice = "";
				// Locked unless the first or fourth suffix matches; the fifth, sixth and fallback
				// branches set Path but leave notice empty.
				this.IsLocked = true;
				if (Operators.CompareString((string)this.Path, (string)this.ToLowerText(this.ResolveName(this.ConcatTwo(name, this.GetLocalizedString(65946)))), false) == 0)
				{
					notice = (string)this.GetLocalizedString(65986);
					this.Path = Localization.HashLookup.GetString(66002);
					this.IsLocked = false;
				}
				else if (Actions.CompareStrings(this.ConfigSource, ((string)this.ResolveName(this.ConcatTwo(name, this.GetLocalizedString(66026)))).ToLower(), false) == 0)
				{
					notice = Localization.HashLookup.GetString(66072);
					this.Path = this.GetLocalizedString(66104);
				}
				else if (Actions.CompareStrings(this.ConfigSource, this.ToLowerText(this.ResolveName(string.Concat(name, Localization.HashLookup.GetString(66142)))), false) == 0)
				{
					notice = (string)this.GetLocalizedString(66188);
					this.Path = this.GetLocalizedString(66218);
				}
				else if (Actions.CompareStrings(this.ConfigSource, this.ToLowerText(this.ResolveName(string.Concat(name, (string)this.GetLocalizedString(66254)))), false) == 0)
				{
					notice = (string)this.GetLocalizedString(66298);
					this.Path = this.GetLocalizedString(66324);
					this.IsLocked = false;
				}
				else if (Actions.CompareStrings(this.ConfigSource, this.ToLowerText(this.ResolveName(this.ConcatTwo(name, Localization.HashLookup.GetString(66356)))), false) == 0)
				{
					this.Path = Localization.HashLookup.GetString(66398);
				}
				else if (Actions.CompareStrings(this.ConfigSource, this.ToLowerText(this.ResolveName(string.Concat(name, Localization.HashLookup.GetString(66412)))), false) == 0)
				{
					this.Path = this.GetLocalizedString(66456);
				}
				else
				{
					this.Path = Localization.HashLookup.GetString(66456);
				}
				// An empty notice means no notice-bearing suffix matched, so the method returns
				// false even though the media loaded.
				if (Actions.CompareStrings(notice, "", false) == 0)
				{
					this.ShowSubtitleFor(this.GetLocalizedString(64406), 1500);
					return false;
				}
				this.ShowSubtitleFor(this.ConcatThree(this.GetLocalizedString(66472), notice, this.GetLocalizedString(66482)), 1500);
				try
				{
					foreach (Trainer.MenuScreen menu in this.Items)
					{
						foreach (Trainer.MenuScreen.MenuPage page in menu.Pages)
						{
							if (Actions.GetMenuItemValue(page, Localization.HashLookup.GetString(1346)) != null)
							{
								((Trainer.MenuScreen.MenuItem)Actions.GetMenuItemValue(page, this.GetLocalizedString(1346))).Id = this.GetLocalizedString(43690);
							}
							if (Actions.GetMenuItemValue(page, this.GetLocalizedString(66488)) != null)
							{
								((Trainer.MenuScreen.MenuItem)Actions.GetMenuItemValue(page, this.GetLocalizedString(66488))).Id = this.GetLocalizedString(66508);
							}
						}
					}
				}
				catch (Exception ex)
				{
					this.RecordError(ex);
					this.ClearError();
				}
				return true;
			}

			/// <summary>
			/// Runs only when the INI value under ReadText equals Caption; otherwise it may forward
			/// a flag and returns without drawing.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void DrawOverlay()
			{
				IniFiles.IniFile ini = new IniFiles.IniFile(this.ReadCachedName(), "");
				if (Actions.CompareStrings(ini.ReadOrWriteString(this.ReadText(), this.GetTextSafe(), "", true), this.Caption, false) != 0)
				{
					if (ini.ReadOrWriteBool(this.ReadOptional(), this.GetTextSafe(), true, true))
					{
						Actions.ForwardEfFlag(ini, this.ReadOptional(), this.GetTextSafe(), false);
					}
					return;
				}
				// The stored value is cleared before drawing, so the overlay shows once per
				// matching entry.
				ini.WriteValue(this.ReadText(), this.GetTextSafe(), "");
				this.ProcessEntries(false);
				// A non-zero status aborts with a message and sets StatusCode to -2 with the flags
				// reset.
				if (this.StatusCode != 0.0)
				{
					Engine.NativeCalls.DisplayText(Localization.HashLookup.GetString(66532), (string)this.Caption, false, (string)this.GetLocalizedString(16620), true, 0.3, 0, 80, (string)this.GetLocalizedString(16628), 0);
					this.StatusCode = -2.0;
					this.IsActive = true;
					this.IsCompleted = false;
					this.isActive = false;
					this.IsReady2 = false;
					return;
				}
				DateTime start = this.GetNow();
				bool playAnimation = true;
				this.CallNative((Hash)7856627101237848957L, new InputArgument[]
				{
					(InputArgument)Actions.ToInputArgument(0.0),
					1.0
				});
				Actions.SetRelativeHeading(180f);
				Engine.NativeCalls.RequestAnimationDictionary(this.GetLocalizedString(66566), true, false);
				// Retries starting the animation for up to one second, stopping early once the
				// player is seen playing it.
				while (this.GetNow().Subtract(start).TotalMilliseconds < 1000.0)
				{
					if (playAnimation)
					{
						if (Engine.NativeCalls.IsPlayingAnimation(this.GetPlayerCharacter(this.GetPlayer()), this.GetLocalizedString(66566), this.GetLocalizedString(66608), 1.0))
						{
							playAnimation = false;
							break;
						}
						Engine.NativeCalls.PlayAnimation(this.GetPlayerCharacter(this.GetPlayer()), this.GetLocalizedString(66566), Localization.HashLookup.GetString(66608), 8.0, Engine.NativeCalls.animFlags.normal, false, 1.0, 0.0, true);
					}
					this.WaitMilliseconds(5);
				}
				Engine.NativeCalls.PlayAmbientSpeech(-1, this.GetLocalizedString(66652), this.GetPlayerCharacter(this.GetPlayer()), "");
				// Blocks the script for 1.7 seconds so the speech can begin before the overlay
				// appears.
				GTA.Script.Wait(1700);
				start = this.GetNow();
				// Overlay stays up until Back is pressed or ten seconds pass, measured from after
				// the speech wait.
				while (!Engine.NativeCalls.IsKeyPressed(Keys.Back) && DateAndTime.Now.Subtract(start).TotalSeconds < 10.0)
				{
					this.DrawBox(0.5, 0.5, 0.8, 0.8, this.MakeColor(100, 0, 0, 0));
					Trainer.MenuScreen.DrawText(this.Caption, 0.5, 0.3, Color.White, true, true, 0.3, 0, true, 80);
					Trainer.MenuScreen.DrawText(this.GetLocalizedString(57684), 0.75, 0.15, default(Color), false, true, 0.3, 0, true, 80);
					// The INI read passes true, so a missing key gets the default written back as
					// well as shown.
					Trainer.MenuScreen.DrawText(this.ConcatThree(Localization.HashLookup.GetString(66740), ini.ReadOrWriteString((string)this.ToText(this.GetSectionName()), this.GetTextSafe(), (string)this.GetLocalizedString(66794), true), this.GetLocalizedString(66816)), 0.5, 0.5, this.GetWhiteColor(), true, true, 0.3, 0, true, 80);
					// Keeps restarting the animation each frame until it is observed playing, then
					// stops checking.
					if (playAnimation)
					{
						if (!Engine.NativeCalls.IsPlayingAnimation(this.GetPlayerCharacter(this.GetPlayer()), this.GetLocalizedString(66566), this.GetLocalizedString(66608), 1.0))
						{
							Engine.NativeCalls.PlayAnimation(this.GetPlayerCharacter(this.GetPlayer()), this.GetLocalizedString(66566), this.GetLocalizedString(66608), 8.0, Engine.NativeCalls.animFlags.normal, false, 1.0, 0.0, true);
						}
						else
						{
							playAnimation = false;
						}
					}
					this.WaitMilliseconds(5);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private string BuildLabel()
			{
				string result;
				try
				{
					// Suffix depends only on IsEnabled; any exception yields an empty label
					// instead of propagating.
					bool flag = !this.IsEnabled;
					if (flag)
					{
						result = (string)this.ConcatTwo(this.GetHeaderText(), this.GetLocalizedString(66852));
					}
					else
					{
						result = (string)this.ConcatTwo(this.GetHeaderText(), this.GetLocalizedString(66884));
					}
				}
				catch (Exception ex)
				{
					this.RecordError(ex);
					result = "";
					ProjectData.ClearProjectError();
				}
				return result;
			}
		}
	}
}
