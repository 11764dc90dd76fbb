namespace App
{
    public partial class MediaPlayer
    {
        public partial class Actions
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public object Run2(bool o = false, bool s = false, bool @as = false)
            {
                bool completed = this.IsCompleted;
                if (o)
                {
                    this.ShowHud = true;
                }
                // IsReady2 is set only on the tick when IsCompleted turns true. hasAudio holds
                // last tick's IsCompleted, so a value that stays true does not set it again.
                if (completed && !this.hasAudio)
                {
                    this.IsReady2 = true;
                }
                this.hasAudio = completed;
                if (this.isEnabled && @as)
                {
                    this.isEnabled = false;
                }
                if (s)
                {
                    this.ProcessEntries(false);
                }
                // The busy panel replaces nothing below it. When StatusCode is nonzero and s is
                // not set, the round logic after it still runs this tick.
                if (this.IsBusy)
                {
                    this.ProcessEntries(false);
                    // A zero StatusCode after refreshing the entries closes the busy panel and
                    // ends the tick with false.
                    if (this.StatusCode == 0.0)
                    {
                        this.IsBusy = false;
                        return false;
                    }
                    this.DrawBox(0.5, 0.5, 0.8, 0.8, this.MakeColor(180, 0, 0, 0));
                    Trainer.MenuScreen.DrawText(this.Caption, 0.5, 0.3, this.GetWhiteColor(), true, true, 0.3, 0, true, 80);
                    if (!this.isPlaying && !this.IsReady && Engine.NativeCalls.ebe(this.ForwardKey))
                    {
                        this.TryDispatch();
                    }
                    // X only acts when jih accepts the status text. The one-second wait blocks
                    // this script before the panel closes.
                    if (this.IsKeyPressed(System.Windows.Forms.Keys.X) && this.jih(this.GetStatusText2()))
                    {
                        this.WaitMilliseconds(1000);
                        this.IsBusy = false;
                    }
                    Trainer.MenuScreen.DrawText(this.GetLocalizedString(57684), 0.75, 0.15, default(System.Drawing.Color), false, true, 0.3, 0, true, 80);
                    if (!this.IsReady)
                    {
                        Trainer.MenuScreen.DrawText(this.ConcatThree(this.GetLocalizedString(57736), this.FormatMenuKey(), this.GetLocalizedString(57820)), 0.5, 0.485, this.GetWhiteColor(), true, true, 0.3, 0, true, 80);
                        Trainer.MenuScreen.DrawText(this.GetLocalizedString(57894), 0.5, 0.52, this.GetWhiteColor(), true, true, 0.3, 0, true, 80);
                    }
                    else
                    {
                        Trainer.MenuScreen.DrawText(this.jhz(), 0.5, 0.5, System.Drawing.Color.White, true, true, 0.3, 0, true, 80);
                    }
                    // Backspace closes the busy panel and writes the current text back into the
                    // settings file named by ReadCachedName.
                    if (this.IsKeyPressed(System.Windows.Forms.Keys.Back))
                    {
                        this.IsReady2 = false;
                        this.IsBusy = false;
                        IniFiles.IniFile settings = new IniFiles.IniFile(this.ReadCachedName(), "");
                        settings.WriteValue(this.ReadText(), this.GetTextSafe(), "");
                    }
                }
                // With s set, a nonzero status reopens the busy panel and processes items instead
                // of running the round logic.
                if (s && this.StatusCode != 0.0)
                {
                    this.IsBusy = true;
                    this.ProcessItems();
                    return true;
                }
                // The round logic runs only once something is completed or IsReady2 is pending.
                if (!completed && !this.IsReady2)
                {
                    return false;
                }
                this.ProcessEntries(false);
                if (this.StatusCode == 0.0)
                {
                    return false;
                }
                // Only the minutes component of the process time counts. It runs 0 to 59 and
                // wraps, so with Level 5 the trigger matches at minutes 0, 5, ... 55 of each hour.
                System.TimeSpan time = this.GetProcessorTime(this.CurrentProcess());
                double minutes = time.Minutes;
                // A modulo against Level is only meaningful when Level is nonzero. isSeeking or a
                // forced start with isLooping can enter the block off the interval.
                if (minutes % this.Level == 0.0 || this.isSeeking || (o && this.isLooping))
                {
                    // targetRate remembers the minute already handled. The start sequence then
                    // fires once per matching minute, not on every tick within that minute.
                    if (this.targetRate != minutes || o || this.isSeeking)
                    {
                        this.isSeeking = false;
                        this.targetRate = minutes;
                        // isVisible is set when a pause countdown expires. The first interval
                        // minute after that is skipped once, so a new round does not start right
                        // away.
                        if (minutes % this.Level == 0.0 && this.isVisible)
                        {
                            this.isVisible = false;
                            return false;
                        }
                        // isEnabled is set by Backspace or @as. It swallows one trigger and clears
                        // IsReady2, returning true without starting a round.
                        if (this.isEnabled)
                        {
                            this.IsReady2 = false;
                            return true;
                        }
                        if (this.isPaused)
                        {
                            return true;
                        }
                        // This is where a round starts. balanceLevel is reset to 0, and the pause
                        // countdown later subtracts it from the total seconds.
                        this.ProcessItems();
                        this.balanceLevel = 0;
                        this.isLooping = true;
                        this.isActive = true;
                        // The player reset runs only when nothing is already playing and the HUD
                        // is shown. The order matters: the ped is unfrozen, detached and has its
                        // tasks cleared before the animation and audio banks load.
                        if (!this.isPlaying && this.ShowHud)
                        {
                            Engine.NativeCalls.ehd(((GTA.Player)this.GetPlayer()).Character, true, true);
                            ((GTA.Entity)this.GetPlayerCharacter(this.GetPlayer())).Detach();
                            this.ClearPedTasks(((GTA.Ped)this.GetPlayerCharacter(GTA.Game.Player)).Task);
                            this.SetEntityFrozen(((GTA.Player)this.GetPlayer()).Character, false);
                            // Yields one frame so the task clear and detach settle before the next
                            // native calls.
                            GTA.Script.Wait(0);
                            GTA.Native.Function.Call(unchecked((GTA.Native.Hash)(-5116459798881995739L)), (GTA.Native.InputArgument)this.PedToArgument(((GTA.Player)this.GetPlayer()).Character));
                            this.StopCameraShake();
                            Engine.NativeCalls.eeo(GTA.Game.Player.Character, this.GetLocalizedString(58078), this.GetLocalizedString(58108), 8d, Engine.NativeCalls.animFlags.normal, false, 1d, 0d, true);
                            GTA.Native.Function.Call<bool>((GTA.Native.Hash)3423943577717663365L, (GTA.Native.InputArgument)this.StringToArgument(Localization.HashLookup.kgy(58144)), (GTA.Native.InputArgument)this.IntToArgument(0));
                            GTA.Native.Function.Call<bool>(unchecked((GTA.Native.Hash)(-143271042976408167L)), (GTA.Native.InputArgument)(string)this.GetLocalizedString(58144), (GTA.Native.InputArgument)this.IntToArgument(0));
                            GTA.Native.Function.Call<bool>((GTA.Native.Hash)8306253829043839218L, (GTA.Native.InputArgument)this.StringToArgument(this.GetLocalizedString(58144)), (GTA.Native.InputArgument)this.IntToArgument(0));
                            this.WaitMilliseconds(0);
                            this.InvokeWithArgs(-1, this.GetLocalizedString(58178), this.GetPlayerCharacter(this.GetPlayer()), this.GetLocalizedString(58144));
                            Engine.NativeCalls.efv(((GTA.Player)this.GetPlayer()).Character, this.GetLocalizedString(49978), this.GetLocalizedString(45392), new GTA.Math.Vector3(0.1f, -0.1f, -0.1f), new GTA.Math.Vector3(90f, 0f, 0f), 1d, 1d);
                        }
                    }
                }
                // Without an active round, nothing below draws or reads keys.
                if (!this.isLooping)
                {
                    return false;
                }
                int elapsed = 0;
                if (this.isPaused)
                {
                    time = this.GetProcessorTime(this.CurrentProcess());
                    // The elapsed value is total process seconds minus balanceLevel, rounded.
                    // Because balanceLevel is 0 when the round starts, elapsed counts from process
                    // start rather than from the pause.
                    elapsed = checked((int)this.RoundNumber(time.TotalSeconds - this.balanceLevel));
                    // After more than 50 elapsed seconds the pause ends. The round stops and
                    // isVisible makes the next interval minute be skipped.
                    if (elapsed > 50)
                    {
                        this.balanceLevel = 0;
                        this.isPaused = false;
                        this.isLooping = false;
                        this.isVisible = true;
                    }
                }
                // The panel is drawn only while a round is active or IsReady2 is pending, and only
                // with the HUD on. Otherwise the loop state is returned unchanged.
                if (!((this.isActive || this.IsReady2) && this.ShowHud))
                {
                    return this.isLooping;
                }
                this.DrawBox(0.5, 0.5, 0.8, 0.8, this.MakeColor(180, 0, 0, 0));
                Trainer.MenuScreen.DrawText(this.Caption, 0.5, 0.3, System.Drawing.Color.White, true, true, 0.3, 0, true, 80);
                if (this.IsKeyPressed(this.ForwardKey))
                {
                    this.TryDispatch();
                }
                if (this.IsKeyPressed(System.Windows.Forms.Keys.X) && this.jih(this.GetStatusText2()))
                {
                    this.WaitMilliseconds(1000);
                }
                if (this.isPaused)
                {
                    // Shows the seconds left of the 50-second pause, for example 50 - 12 = 38.
                    Trainer.MenuScreen.DrawText(this.ConcatTwo(this.GetLocalizedString(58200), this.IntToText(checked(50 - elapsed))), 0.5, 0.5, this.GetWhiteColor(), true, true, 0.3, 0, true, 80);
                }
                else if (this.isPlaying)
                {
                    Trainer.MenuScreen.DrawText(this.GetLocalizedString(58226), 0.5, 0.5, this.GetWhiteColor(), true, true, 0.3, 0, true, 80);
                    if (this.IsKeyPressed(System.Windows.Forms.Keys.F))
                    {
                        this.jjj();
                    }
                }
                else
                {
                    // Drawing the main menu closes any busy panel, so the two panels are never
                    // shown together.
                    this.IsBusy = false;
                    Trainer.MenuScreen.DrawText(Localization.HashLookup.kgy(57684), 0.75, 0.15, default(System.Drawing.Color), false, true, 0.3, 0, true, 80);
                    if (!this.IsReady)
                    {
                        // The full prompt list appears only while the round is not complete and
                        // Level is positive. Otherwise the summary branch is shown.
                        if (!this.IsComplete && this.Level > 0)
                        {
                            Trainer.MenuScreen.DrawText(this.ConcatThree(Localization.HashLookup.kgy(58312), this.FormatVolume(), Localization.HashLookup.kgy(58374)), 0.5, 0.375, System.Drawing.Color.White, true, true, 0.3, 0, true, 80);
                            Trainer.MenuScreen.DrawText(string.Concat(Localization.HashLookup.kgy(58410), this.FormatMenuKey(), (string)this.GetLocalizedString(58448)), 0.5, 0.425, this.GetWhiteColor(), true, true, 0.3, 0, true, 80);
                            Trainer.MenuScreen.DrawText(this.ConcatThree(Localization.HashLookup.kgy(58528), this.FormatUpKey(), this.GetLocalizedString(58564)), 0.5, 0.47, System.Drawing.Color.White, true, true, 0.3, 0, true, 80);
                            Trainer.MenuScreen.DrawText(this.GetLocalizedString(58696), 0.5, 0.5, System.Drawing.Color.White, true, true, 0.3, 0, true, 80);
                            Trainer.MenuScreen.DrawText(Localization.HashLookup.kgy(58794), 0.5, 0.525, System.Drawing.Color.White, true, true, 0.3, 0, true, 80);
                            if (this.HasTimeout)
                            {
                                Trainer.MenuScreen.DrawText(this.ConcatArray(new string[] { Localization.HashLookup.kgy(58964), this.FormatDownKey(), (string)this.GetLocalizedString(59000), (string)this.IntToText(this.Retries), (string)this.GetLocalizedString(59086) }), 0.5, 0.57, this.GetWhiteColor(), true, true, 0.3, 0, true, 80);
                            }
                            if (this.AllowInput)
                            {
                                Trainer.MenuScreen.DrawText(this.ConcatThree(Localization.HashLookup.kgy(59100), this.FormatExtraKey(), this.GetLocalizedString(59154)), 0.5, 0.625, System.Drawing.Color.White, true, true, 0.3, 0, true, 80);
                            }
                            else if (!this.IsActive2)
                            {
                                Trainer.MenuScreen.DrawText(string.Concat((string)this.GetLocalizedString(59222), (string)this.InputState), 0.5, 0.625, this.GetWhiteColor(), true, true, 0.3, 0, true, 80);
                            }
                        }
                        else
                        {
                            Trainer.MenuScreen.DrawText(this.ConcatArray(new string[] { (string)this.GetLocalizedString(59264), (string)this.Replacement, (string)this.GetLocalizedString(59304), this.FormatVolume(), Localization.HashLookup.kgy(59338) }), 0.5, 0.45, this.GetWhiteColor(), true, true, 0.3, 0, true, 80);
                            if (this.IsComplete)
                            {
                                Trainer.MenuScreen.DrawText(this.ConcatThree(Localization.HashLookup.kgy(59456), this.FormatMenuKey(), this.GetLocalizedString(57820)), 0.5, 0.55, this.GetWhiteColor(), true, true, 0.3, 0, true, 80);
                                if (!this.IsActive2)
                                {
                                    Trainer.MenuScreen.DrawText(this.GetLocalizedString(59472), 0.5, 0.6, this.GetWhiteColor(), true, true, 0.3, 0, true, 80);
                                    Trainer.MenuScreen.DrawText(this.GetLocalizedString(59524), 0.5, 0.625, System.Drawing.Color.White, true, true, 0.3, 0, true, 80);
                                }
                            }
                            else
                            {
                                Trainer.MenuScreen.DrawText(this.ConcatThree(this.GetLocalizedString(61392), this.FormatMenuKey(), this.GetLocalizedString(57820)), 0.5, 0.55, this.GetWhiteColor(), true, true, 0.3, 0, true, 80);
                                // line counts the rows already drawn, so each optional prompt
                                // moves down 0.045 for every earlier optional row. For example,
                                // with HasTimeout and IsActive2 both set, the toggle prompt sits
                                // at 0.55 + 2 × 0.045 = 0.64.
                                short line = 1;
                                if (this.HasTimeout)
                                {
                                    Trainer.MenuScreen.DrawText(this.ConcatArray(new string[] { (string)this.GetLocalizedString(61430), this.FormatDownKey(), Localization.HashLookup.kgy(59000), (string)this.IntToText(this.Retries), (string)this.GetLocalizedString(59086) }), 0.5, 0.595, this.GetWhiteColor(), true, true, 0.3, 0, true, 80);
                                    line = checked((short)(line + 1));
                                }
                                if (this.IsActive2)
                                {
                                    Trainer.MenuScreen.DrawText(string.Concat((string)this.GetLocalizedString(61466), this.FormatToggleKey(), (string)this.GetLocalizedString(59404)), 0.5, 0.55 + line * 0.045, this.GetWhiteColor(), true, true, 0.3, 0, true, 80);
                                    line = checked((short)(line + 1));
                                }
                                if (this.AllowInput)
                                {
                                    Trainer.MenuScreen.DrawText(this.ConcatThree(Localization.HashLookup.kgy(59100), this.FormatExtraKey(), Localization.HashLookup.kgy(59154)), 0.5, 0.6 + line * 0.045, this.GetWhiteColor(), true, true, 0.3, 0, true, 80);
                                }
                                else if (!this.IsActive2)
                                {
                                    Trainer.MenuScreen.DrawText(string.Concat(Localization.HashLookup.kgy(59222), (string)this.InputState), 0.5, 0.6 + line * 0.045, System.Drawing.Color.White, true, true, 0.3, 0, true, 80);
                                }
                            }
                        }
                    }
                    else
                    {
                        Trainer.MenuScreen.DrawText(this.jhz(), 0.5, 0.5, this.GetWhiteColor(), true, true, 0.3, 0, true, 80);
                    }
                }
                Trainer.MenuScreen.DrawText(this.GetLocalizedString(57894), 0.5, 0.75, this.GetWhiteColor(), true, true, 0.3, 0, true, 80);
                // Key handlers are checked in a fixed priority: backward, down, pause, extra, then
                // Backspace. Each one clears IsReady2 and returns, so only one action runs per
                // tick.
                if (!this.IsReady && this.Level > 0 && Engine.NativeCalls.ebe(this.BackwardKey))
                {
                    this.IsReady2 = false;
                    this.DownloadUpdate();
                    return this.isLooping;
                }
                if (this.HasTimeout && this.IsKeyPressed(this.DownKey))
                {
                    this.IsReady2 = false;
                    if (this.TryProcess())
                    {
                        // Waits one second before the notification so it appears after the retry
                        // has taken effect.
                        GTA.Script.Wait(1000);
                        Engine.NativeCalls.ebn(this.GetLocalizedString(61522), (string)this.Caption, false, Localization.HashLookup.kgy(16620), true, 0.3, 0, 80, (string)this.GetLocalizedString(16628), 0);
                    }
                    return this.isLooping;
                }
                if (this.IsActive2 && Engine.NativeCalls.ebe(this.PauseKey))
                {
                    this.IsReady2 = false;
                    string mediaName = this.GetMediaName();
                    // The report joins the Identity, shuffled by ShuffleCharacters, with the media
                    // name and Details. A notification is shown only when jih accepts the report.
                    if (this.jih((string)this.ConcatArray(new string[] { (string)this.GetLocalizedString(59632), this.ShuffleCharacters((string)this.Identity), (string)this.GetLocalizedString(59788), mediaName, Localization.HashLookup.kgy(59806), (string)this.Details })))
                    {
                        Engine.NativeCalls.ebn(this.GetLocalizedString(61658), (string)this.Caption, false, (string)this.GetLocalizedString(16620), true, 0.3, 0, 80, Localization.HashLookup.kgy(16628), 0);
                    }
                    return this.isLooping;
                }
                if (this.AllowInput && this.IsKeyPressed(this.ExtraKey))
                {
                    this.IsReady2 = false;
                    bool ran = false;
                    // ran is true only when TryRunEntries succeeds. The wait and the notification
                    // are skipped on failure.
                    if (this.TryRunEntries())
                    {
                        ran = true;
                    }
                    if (ran)
                    {
                        this.WaitMilliseconds(1000);
                        Engine.NativeCalls.ebn(this.GetLocalizedString(61794), (string)this.Caption, false, Localization.HashLookup.kgy(16620), true, 0.3, 0, 80, (string)this.GetLocalizedString(16628), 0);
                    }
                    return this.isLooping;
                }
                if (this.IsKeyPressed(System.Windows.Forms.Keys.Back))
                {
                    // Backspace sets isEnabled, so the next interval trigger is swallowed.
                    // isActive is cleared only when no pause is running, so an active countdown
                    // keeps its panel.
                    this.isEnabled = true;
                    this.IsReady2 = false;
                    if (!this.isPaused)
                    {
                        this.isActive = false;
                    }
                }
                return this.isLooping;
            }
        }
    }
}
