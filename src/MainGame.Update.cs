/*
 * Runs the game's per-frame logic. It first cycles the glow color, then turns touch input into a
 * tracked position in mouseX and mouseY, and then paces achievement popups. After that, input goes
 * to exactly one layer: an open message box, the open menu, or the handler for the current
 * gameState. Most taps are detected as the frame a single finger lifts, found by comparing the
 * previous frame's touches (oldState) with the current ones. For that reason oldState is replaced
 * only at the very end, after every handler has compared against it. Timers across the states add
 * or subtract each frame's elapsed milliseconds and are reset by the branch that ends them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Plugin.InAppBilling;
using Plugin.CurrentActivity;
using Plugin.InAppBilling.Abstractions;

namespace PathToOblivion
{
   public partial class MainGame : Game
   {
      /// <summary>
      /// Called once per frame by the framework. Its order matters: the color and touch position
      /// are refreshed before any handler reads them, and oldState is overwritten only after every
      /// handler has run.
      /// </summary>
      protected override void Update(GameTime gameTime)
      {
         // for determing the desired color of the player
         switch (colorPhase)
         {
            // Only one channel changes per frame, stepping by colorIncrement with no scaling by
            // elapsed time. Red falls to .6 and climbs back to 1, then green does the same, and
            // then the cycle repeats. bValue is never changed here.
            case ColorPhase.YellowMore:
               rValue -= colorIncrement;
               // The test comes after the step, so the channel can pass .6 by up to one increment
               // before the phase flips.
               if (rValue <= .6f)
               {
                  colorPhase = ColorPhase.YellowLess;
               }
               break;
            case ColorPhase.YellowLess:
               rValue += colorIncrement;
               // As with the low bound, the value may go slightly above 1 before the phase
               // changes.
               if (rValue >= 1)
               {
                  colorPhase = ColorPhase.PurpleMore;
               }
               break;
            case ColorPhase.PurpleMore:
               gValue -= colorIncrement;
               if (gValue <= .6f)
               {
                  colorPhase = ColorPhase.PurpleLess;
               }
               break;
            case ColorPhase.PurpleLess:
               gValue += colorIncrement;
               if (gValue >= 1)
               {
                  colorPhase = ColorPhase.YellowMore;
               }
               break;
         }
         // A new Color is built every frame from the current channel values, so the glow follows
         // the phase machine smoothly.
         glowColor = new Color(rValue, gValue, bValue);

         //This sets the touch location when the screen is pressed. Lots of the code uses the mouseX and mouseY variables for touch positions
         currentState = TouchPanel.GetState();
         // On the first frame of a single touch, the position is read from the current state. On
         // later frames of that touch, it is read from the previous frame.
         if (oldState.Count() != 1 && currentState.Count() == 1)
         {
            mouseX = currentState[0].Position.X;
            mouseY = currentState[0].Position.Y;
         }
         else if (oldState.Count() == 1)
         {
            // Because this reads oldState, the position is still set on the frame the finger
            // lifts, when currentState is empty. Every tap-on-release check below depends on
            // mouseX and mouseY holding the lifted finger's location. When there is no touch, the
            // last values are simply kept.
            mouseX = oldState[0].Position.X;
            mouseY = oldState[0].Position.Y;
         }

         // This no longer automatically shows all achievements now, depends on a timer - this is for the achievement popup
         if (achievementToShow != null)
         {
            // Counts down by the millisecond part of the frame time while a popup is on screen.
            if (achievementTimeCount > 0)
            {
               achievementTimeCount -= gameTime.ElapsedGameTime.Milliseconds;
            }
            else if (achievementTimeCount <= 0)
            {
               // The popup is cleared and the timer refilled, ready for the next achievement.
               achievementToShow = null;
               achievementTimeCount = achievementTimeShown;
            }
         }
         // since the if is false, this means the very first toast is done, so we check for toasts now
         // if we don't do this, the first toast will pop up with other toasts all at the same time
         else
         {
            // These run only on frames with no popup showing, so newly unlocked achievements
            // cannot stack on top of one shown earlier.
            UpdateAchievements();
            CheckIfAchievementUnlocked();
         }

         // The menu button is live in every state except these three. It is checked before the
         // message box and menu layers, so it still responds while either of them is open.
         if (gameState != GameState.MasterMenu && gameState != GameState.Settings && gameState != GameState.Instructions)
         {
            OpenMenuButton.UpdateTint(currentState);
            if (OpenMenuButton.Pressed())
            {
               OpenMenuButtonPressed();
            }
         }

         // Stops everything when a confirmation message box appears
         if (msgBoxOpen)
         {
            // A notification has only an OK button, and closing it clears both flags.
            if (notificationOnly)
            {
               OKButton.UpdateTint(currentState);

               if (OKButton.Pressed())
               {
                  msgBoxOpen = false;
                  notificationOnly = false;
               }
            }
            else
            {
               YesButton.UpdateTint(currentState);
               CancelButton.UpdateTint(currentState);

               // Cancel is tested first, so if both buttons report a press in the same frame, the
               // box closes without running the action.
               if (CancelButton.Pressed())
               {
                  msgBoxOpen = false;
               }
               else if (YesButton.Pressed())
               {
                  // The action runs before the flag is cleared, so msgBoxOpen is still true while
                  // the action executes.
                  msgBoxAction();   // This calls whatever action the method that opened the message wants
                  msgBoxOpen = false;
               }
            }
         }
         else if (menuIsOpen)
         {
            // Only the four menu buttons are processed while the menu is open, so the current
            // gameState handler is frozen until the menu closes.
            SettingsButton.UpdateTint(currentState);
            SelectLevelButton.UpdateTint(currentState);
            TimeTrialButton.UpdateTint(currentState);
            AchievementsButton.UpdateTint(currentState);

            // we need to wait before we can start checking if the menu should be closed - this is for being not right open when a tap happens
            if (menuTimeCountOutsidePress < menuTimeDelayOutsidePress)
            {
               // Time builds up only until the delay is reached. CloseMenu's reset to zero is what
               // re-arms the guard the next time.
               menuTimeCountOutsidePress += gameTime.ElapsedGameTime.Milliseconds;
            }

            // We press a button and the game takes us to the corresponding page
            // If we don't press a button, but tap outside the bounds of the menu, we close the menu
            if (SettingsButton.Pressed())
            {
               // Settings goes straight to its handler. The other three menu choices call confirm
               // handlers instead.
               SettingsButtonPressed();
            }
            else if (SelectLevelButton.Pressed())
            {
               ConfirmSelectLevelButtonPressed();
            }
            else if (TimeTrialButton.Pressed())
            {
               ConfirmTimeTrialButtonPressed();
            }
            else if (AchievementsButton.Pressed())
            {
               ConfirmAchievementsButtonPressed();
            }
            else if (oldState.Count() == 1
               && !currentState.Any()
               && menuTimeCountOutsidePress >= menuTimeDelayOutsidePress)  // we don't do this so soon after opened so the player has to tap somewhere to get the menu to close
            {
               // Any single-finger release that no menu button claims closes the menu once the
               // delay has passed. The position of the release is not checked here.
               tileSteppedOn.Play();
               CloseMenu();
               // Resetting here means the next opening of the menu waits the full delay again.
               menuTimeCountOutsidePress = 0;
            }
         }
         // This else means we don't have a confirmation message open or the menu open
         // now we handle the game state
         else
         {
            switch (gameState)
            {
               case GameState.MainMenu:
                  // Returning players get the four main menu buttons. First-time players get only
                  // tap-anywhere handling, in the else branch.
                  if (!firstTimePlaying)
                  {
                     SelectLevelButton.UpdateTint(currentState);
                     SettingsButton.UpdateTint(currentState);
                     TimeTrialButton.UpdateTint(currentState);
                     AchievementsButton.UpdateTint(currentState);

                     if (SelectLevelButton.Pressed())
                     {
                        SelectLevelButtonPressed();
                     }
                     else if (SettingsButton.Pressed())
                     {
                        SettingsButtonPressed();
                     }
                     else if (AchievementsButton.Pressed())
                     {
                        AchievementsButtonPressed();
                     }
                     else if (TimeTrialButton.Pressed())
                     {
                        TimeTrialButtonPressed();
                     }
                     // For taps outside the buttons, we check if they are in a special area
                     else if (creditsLocation.Contains(mouseX, mouseY) && oldState.Count() == 1
                                 && !currentState.Any())
                     {
                        // The count is never reset in this handler, so five releases inside
                        // creditsLocation open the credits, no matter how many taps come in
                        // between.
                        secretCreditsCount++;
                        if (secretCreditsCount >= 5)
                        {
                           gameState = GameState.Credits;
                        }
                     }
                  }
                  // in the first time playing state, only the outside tapping is active, this goes right to the easy level set
                  else
                  {
                     if (creditsLocation.Contains(mouseX, mouseY) && oldState.Count() == 1
                              && !currentState.Any())
                     {
                        secretCreditsCount++;
                        if (secretCreditsCount >= 5)
                        {
                           gameState = GameState.Credits;
                        }
                     }
                     else if (oldState.Count() == 1
                              && !currentState.Any())
                     {
                        // For a first-time player, any release outside the credits area starts the
                        // Easy set at index 0 (levelNumber 1). The tracker and number are set
                        // before Load is called.
                        tileSteppedOn.Play();
                        ResetIdleAnimationGrid();
                        SetupIdleAnimationGrid();
                        levelListTracker = 0;
                        levelNumber = 1;
                        gameState = GameState.GameLevel;
                        // timeCount is refilled whenever a level is entered. The completion
                        // screens later wait for it to run down before accepting a tap.
                        timeCount = menuTimeDelay;
                        SetUpEasyLevels();
                        Load();
                     }
                  }

                  // Idle animation code
                  if (idleAnimationKeepGoing)
                  {
                     // One step of a random walk is taken every idleTimeDelay milliseconds.
                     if (idleAnimationTimeCount < idleTimeDelay)
                     {
                        idleAnimationTimeCount += gameTime.ElapsedGameTime.Milliseconds;
                     }
                     else
                     {
                        idleAnimationTimeCount = 0;

                        // Each candidate is a direction, with X as the row change and Y as the
                        // column change. A neighbour qualifies if it is inside the grid and its
                        // cell value is below 2, so every cell can be entered at most twice. For
                        // example, from row 0, column 0 only the down and right moves can qualify.
                        List<Vector2> possibleMoves = new List<Vector2>();

                        if (idleAnimationVerticalPos > 0 && idleAnimationLevel[idleAnimationVerticalPos - 1, idleAnimationHorizontalPos] < 2)
                        {
                           possibleMoves.Add(new Vector2(-1, 0));
                        }
                        if (idleAnimationVerticalPos < (idleAnimationLevelRows - 1) && idleAnimationLevel[idleAnimationVerticalPos + 1, idleAnimationHorizontalPos] < 2)
                        {
                           possibleMoves.Add(new Vector2(1, 0));
                        }
                        if (idleAnimationHorizontalPos > 0 && idleAnimationLevel[idleAnimationVerticalPos, idleAnimationHorizontalPos - 1] < 2)
                        {
                           possibleMoves.Add(new Vector2(0, -1));
                        }
                        if (idleAnimationHorizontalPos < (idleAnimationLevelColumns - 1) && idleAnimationLevel[idleAnimationVerticalPos, idleAnimationHorizontalPos + 1] < 2)
                        {
                           possibleMoves.Add(new Vector2(0, 1));
                        }

                        // With no legal neighbour the walk stops. From the next frame on, the else
                        // branch below calls ResetIdleAnimationGrid every frame.
                        if (possibleMoves.Count == 0)
                        {
                           idleAnimationKeepGoing = false;
                        }
                        else
                        {
                           // Random.Next excludes the upper bound, so the index always falls
                           // inside possibleMoves.
                           int nextIndex = random.Next(0, possibleMoves.Count);
                           idleAnimationVerticalPos += (int)possibleMoves[nextIndex].X;
                           idleAnimationHorizontalPos += (int)possibleMoves[nextIndex].Y;
                           // Entering a cell raises its count, which is what eventually closes off
                           // cells to later moves.
                           idleAnimationLevel[idleAnimationVerticalPos, idleAnimationHorizontalPos]++;
                        }
                     }
                  }
                  else
                  {
                     // ResetIdleAnimationGrid waits to clear the level until the next idle animation
                     ResetIdleAnimationGrid();
                  }

                  // Called every frame in this state, whether the walk moved, stopped or waited.
                  SetupIdleAnimationGrid();

                  break;

               case GameState.PurchaseScreen:
                  // Purchase and Restore are separate ifs, not an else-if chain, so both handlers
                  // can run in the same frame. After purchased becomes 1, only the Back button is
                  // offered.
                  if (purchased != 1)
                  {
                     PurchaseButton.UpdateTint(currentState);
                     RestoreButton.UpdateTint(currentState);

                     if (PurchaseButton.Pressed())
                     {
                        MakePurchase();
                     }
                     if (RestoreButton.Pressed())
                     {
                        CheckIfPurchased();
                     }
                  }
                  else
                  {
                     BackButton.UpdateTint(currentState);

                     if (BackButton.Pressed())
                     {
                        BackButtonPressed();
                     }
                  }
                  break;
               case GameState.Settings:
                  // The settings buttons are rebuilt every frame before their presses are read.
                  SetupSettingsButtons();
                  RestoreDefaultSettingsButton.UpdateTint(currentState);

                  // These lines register presses on the settings buttons + the sound and face on/off
                  if (CloseSettingsButton.Pressed())
                  {
                     BackButtonPressed();
                  }
                  else if (SoundOnButton.Pressed())
                  {
                     SoundOn();
                     // The sound is played after SoundOn, and SoundOff plays nothing.
                     tileSteppedOn.Play();
                  }
                  else if (SoundOffButton.Pressed())
                  {
                     SoundOff();
                  }
                  else if (FaceOnButton.Pressed())
                  {
                     FaceOn();
                     tileSteppedOn.Play();
                  }
                  else if (FaceOffButton.Pressed())
                  {
                     FaceOff();
                     tileSteppedOn.Play();
                  }
                  else if (RestoreDefaultSettingsButton.Pressed())
                  {
                     RestoreDefaultSettings();
                  }

                  // These lines check if the user manually changes music/background brightness by dragging the id nodes
                  else if (MusicToggleFullBar.DisplayRectangle.Contains(mouseX, mouseY))
                  {
                     // Volume is the finger's fraction across the bar. Contains keeps mouseX
                     // inside the rectangle, so the fraction stays between 0 and 1. For example, a
                     // bar at X 100 with width 400 and mouseX 300 gives a volume of 0.5.
                     MediaPlayer.Volume = (mouseX - MusicToggleFullBar.DisplayRectangle.X) / MusicToggleFullBar.DisplayRectangle.Width;
                     // Values at or below 5% snap to silence, so the far left end of the bar
                     // reliably mutes the music.
                     if (MediaPlayer.Volume <= .05f)
                     {
                        MediaPlayer.Volume = 0;
                     }
                     UpdateMusicToggleCurrentVolume();
                  }
                  else if (BackgroundToggleFullBar.DisplayRectangle.Contains(mouseX, mouseY))
                  {
                     // The same fraction is mapped linearly from minBrightnessByte to
                     // maxBrightnessByte. If those were 50 and 250, the midpoint of the bar would
                     // give 150. The byte cast drops any fraction.
                     float brightness = ((mouseX - BackgroundToggleFullBar.DisplayRectangle.X) / BackgroundToggleFullBar.DisplayRectangle.Width) * (maxBrightnessByte - minBrightnessByte) + minBrightnessByte;
                     backgroundColorByte = (byte)brightness;
                     UpdateBackgroundToggleCurrentVolume();
                  }

                  CloseSettingsButton.UpdateTint(currentState);
                  break;
                  
               case GameState.TimeTrialSelect:
                  // This does the color updating and then records presses
                  CreateTwoButtonToggle(NoTimeButton, TimeButton, !timeOn, TimeTrialSelectTogglePos, .3f);
                  if (NoTimeButton.Pressed())
                  {
                     timeOn = false;
                  }
                  else if (TimeButton.Pressed())
                  {
                     timeOn = true;
                  }

                  // The strings are rebuilt every frame, so they always reflect the current size,
                  // time and toggle.
                  LevelSizeString = "Level Size: " + TimeTrialLevelSize;
                  if (timeOn)
                  {
                     // The table holds three entries per level size: index = (size -
                     // MinTimeTrialLevelSize) * 3 + TimeTrialTime - 1. For example, two sizes
                     // above the minimum with a time of 3 gives 2 * 3 + 2 = 8. This layout assumes
                     // TimeTrialTime counts from 1 up to 3.
                     BestScoreString = "Best Score: " + timeTrialData[(TimeTrialLevelSize - MinTimeTrialLevelSize) * 3 + TimeTrialTime - 1];
                  }
                  else
                  {
                     BestScoreString = "Total Score: " + randomLevelTotalScore;
                  }

                  // These lines center the text vertically (around the plus minuts for level size)
                  float levelSizeRealTextLength = ScaleStringCenteredAndReturnX(headerFont, LevelSizeString, scaleLevelSizeString) + scaleLevelSizeString * (GraphicsDevice.Viewport.Height / (float)GraphicsDevice.Viewport.Width);
                  // The offset only ever grows, in steps of .01, until the gap between the plus
                  // and minus buttons is wider than the text. It is never reduced, so the buttons
                  // stay at the widest spacing any label has needed.
                  while (levelSizeRealTextLength > offsetFromCenterForPlusMinusLevelSize * 2)
                  {
                     offsetFromCenterForPlusMinusLevelSize += .01f;
                  }
                  
                  PlusLevelSizeButton.DisplayRectangle = CreateButtonSquareCentered(.5f + offsetFromCenterForPlusMinusLevelSize, TimeTrialSelectText2Pos, scaleLevelSizeString);
                  // The square is shifted by half its width and height, which places the plus
                  // button just to the right of the text row.
                  PlusLevelSizeButton.DisplayRectangle.X += PlusLevelSizeButton.DisplayRectangle.Width / 2;
                  PlusLevelSizeButton.DisplayRectangle.Y += PlusLevelSizeButton.DisplayRectangle.Height / 2;

                  MinusLevelSizeButton.DisplayRectangle = CreateButtonSquareCentered(.5f - offsetFromCenterForPlusMinusLevelSize, TimeTrialSelectText2Pos, scaleLevelSizeString);
                  // The minus button gets the mirror shift to the left and the same downward
                  // shift.
                  MinusLevelSizeButton.DisplayRectangle.X -= MinusLevelSizeButton.DisplayRectangle.Width / 2;
                  MinusLevelSizeButton.DisplayRectangle.Y += MinusLevelSizeButton.DisplayRectangle.Height / 2;

                  if (PlusLevelSizeButton.Pressed())
                  {
                     if (TimeTrialLevelSize < MaxTimeTrialLevelSize)
                     {
                        TimeTrialLevelSize++;
                        // A new thumbnail level is generated only when the size actually changes,
                        // at which point the preview is set up again.
                        randomTimeTrialThumbnail = CreateRandomLevel(TimeTrialLevelSize, 0);
                        SetupRandomTimeTrialThumbnail();
                     }
                  }
                  else if (MinusLevelSizeButton.Pressed())
                  {
                     if (TimeTrialLevelSize > MinTimeTrialLevelSize)
                     {
                        TimeTrialLevelSize--;
                        randomTimeTrialThumbnail = CreateRandomLevel(TimeTrialLevelSize, 0);
                        SetupRandomTimeTrialThumbnail();
                     }
                  }

                  // We only show the time controls if time is shown on
                  if (timeOn)
                  {
                     // The time is shown in whole minutes.
                     TimeString = "Time: " + TimeTrialTime + ":00";
                     PlusTimeButton.DisplayRectangle = CreateButtonSquareCentered(.5f + offsetFromCenterForPlusMinusLevelSize, TimeTrialSelectText1Pos, scaleLevelSizeString);
                     PlusTimeButton.DisplayRectangle.X += PlusTimeButton.DisplayRectangle.Width / 2;
                     PlusTimeButton.DisplayRectangle.Y += PlusTimeButton.DisplayRectangle.Height / 2;

                     MinusTimeButton.DisplayRectangle = CreateButtonSquareCentered(.5f - offsetFromCenterForPlusMinusLevelSize, TimeTrialSelectText1Pos, scaleLevelSizeString);
                     MinusTimeButton.DisplayRectangle.X -= MinusTimeButton.DisplayRectangle.Width / 2;
                     MinusTimeButton.DisplayRectangle.Y += MinusTimeButton.DisplayRectangle.Height / 2;

                     if (PlusTimeButton.Pressed())
                     {
                        if (TimeTrialTime < MaxTimeTrialTime)
                        {
                           TimeTrialTime++;
                        }
                     }
                     else if (MinusTimeButton.Pressed())
                     {
                        if (TimeTrialTime > MinTimeTrialTime)
                        {
                           TimeTrialTime--;
                        }
                     }
                     PlusTimeButton.UpdateTint(currentState);
                     MinusTimeButton.UpdateTint(currentState);
                  }
                  // If time is off, we set the remaining time to an arbitrary positive number, I use one because it feels safe
                  else
                  {
                     // Keeping remainingTime positive means the untimed level's remainingTime > 0
                     // check always passes. Since time is subtracted only when timeOn is true, an
                     // untimed run never reaches the time-up branch.
                     remainingTime = 1;
                  }

                  if (StartTimeTrialButton.Pressed())
                  {
                     // Sizes below 6 are free, and larger sizes need purchased == 1.
                     if (purchased == 1 || TimeTrialLevelSize < 6)
                     {
                        currentTimeTrialLevelData = CreateRandomLevel(TimeTrialLevelSize, 0);
                        if (timeOn)
                        {
                           TimeTrialLevelsCompleted = 0;
                           // convert from first stored value which is in minutes
                           // we do this in milliseconds
                           remainingTime = (TimeTrialTime * 60)*1000;      
                        }
                        LoadTimeTrialLevel(currentTimeTrialLevelData);
                        gameState = GameState.TimeTrialLevel;
                        // timeCount is refilled here as on every level entry.
                        timeCount = menuTimeDelay;
                     }
                     else
                     {
                        GoToPurchaseScreen();
                     }
                  }
                  // The lock beside Start asks for purchase too, while it is drawn
                  else if (purchased != 1 && TimeTrialLevelSize >= 6 && rightOfStartButton.Contains(mouseX, mouseY)
                              && oldState.Count() == 1 && !currentState.Any())
                  {
                     GoToPurchaseScreen();
                  }

                  PlusLevelSizeButton.UpdateTint(currentState);
                  MinusLevelSizeButton.UpdateTint(currentState);
                  StartTimeTrialButton.UpdateTint(currentState);

                  break;

               case GameState.TimeTrialLevel:
                  {
                     // Timed runs end when this goes to zero or below. Untimed runs hold it at 1.
                     if (remainingTime > 0)
                     {
                        // This subtracts the time if timed
                        if (timeOn)
                        {
                           // This countdown uses the full elapsed time as a float. Most other
                           // timers in this method use the integer millisecond part.
                           remainingTime -= (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                        }

                        // This undos steps and resets the level
                        if (UndoButton.Pressed())
                        {
                           // A tap runs undo at once and sets the hold delay, so holding does not
                           // repeat straight away.
                           UndoHelperNew();
                           pressTimeCount = pressTimeDelay;
                        }
                        else if (UndoButton.DisplayRectangle.Contains(mouseX, mouseY) && oldState.Count() == 1)
                        {
                           if (pressTimeCount > 0)
                           {
                              pressTimeCount -= gameTime.ElapsedGameTime.Milliseconds;
                           }
                           else
                           {
                              UndoHelperNew();
                              pressTimeCount = pressTimeDelay;
                           }
                        }
                        else if (ResetLevelButton.Pressed())
                        {
                           // The reset does not happen here. It runs later, as msgBoxAction, if
                           // the player answers Yes.
                           ConfirmActionMessageBox("Are you sure you want to reset this level?", ResetTimeTrialLevel);
                        }

                        // This delays the before one can press a tile so when the game switches timetrial levels nobody accidently gets and extra step
                        else if (timeTrialCount > 0)
                        {
                           // While this runs down after a new level loads, tile touches are
                           // ignored. Undo and reset stay available, because they are tested
                           // earlier in the chain.
                           timeTrialCount -= gameTime.ElapsedGameTime.Milliseconds;
                        }
                        else if (currentState.Count() == 1)
                        {
                           // Tiles respond while a single finger is down, not on release. A tile
                           // counts only if it still has steps left and shares a row or column
                           // with the player at a distance of exactly one (playerpos.X is the row,
                           // Y the column). For example, from (2,3) only (1,3), (3,3), (2,2) and
                           // (2,4) are accepted.
                           for (int i = 0; i < tileRows; i++)
                           {
                              for (int j = 0; j < tileColumns; j++)
                              {
                                 if (grid[i, j].DisplayRectangle.Contains(mouseX, mouseY) && grid[i, j].steps > 0)
                                 {
                                    if (Math.Abs(j - (int)playerpos.Y) == 1 && i - (int)playerpos.X == 0 || Math.Abs(i - (int)playerpos.X) == 1 && j - (int)playerpos.Y == 0)
                                    {
                                       ReduceGridSteps(i, j);
                                    }
                                 }
                              }
                           }
                        }
                        ResetLevelButton.UpdateTint(currentState);
                        UndoButton.UpdateTint(currentState);

                        // This is an endless time trial, so it generates a new time trial every completion
                        if (remainingStepsInLevel == 0)
                        {
                           if (timeOn)
                           {
                              // In timed mode, clearing a level loads a fresh random level of the
                              // same size straight away and counts one completion.
                              currentTimeTrialLevelData = CreateRandomLevel(TimeTrialLevelSize, 0);
                              LoadTimeTrialLevel(currentTimeTrialLevelData); // This restarts the level you just did with a random one

                              TimeTrialLevelsCompleted++;

                              timeTrialCount = TimeTrialDelay;
                           }
                           else
                           {
                              // In untimed mode, the level's total steps are added to the running
                              // score and saved before the completion screen is shown.
                              randomLevelTotalScore+= totalStepsInLevel;
                              using IsolatedStorageFile userStorage = IsolatedStorageFile.GetUserStoreForApplication();
                              // FileMode.Create replaces the old file, so the file holds only the
                              // latest total.
                              using (StreamWriter writer = new StreamWriter(new IsolatedStorageFileStream("RandomLevelScore", FileMode.Create, userStorage)))
                              {
                                 writer.Write(randomLevelTotalScore);
                              }
                              gameState = GameState.RandomLevelCompleted;
                           }
                        }


                        // General check for if the level is soft locked, we need to do this after resetting for more satisfying gameplay
                        CheckIfStuck();
                     }
                     // When time ends, the game checks the score and shows the complete page if it won
                     else
                     {
                        // The best score uses the same index layout as the select screen. A new
                        // best is stored as a byte and then saved.
                        gameState = GameState.TimeTrialCompleted;
                        var bestScore = timeTrialData[(TimeTrialLevelSize - MinTimeTrialLevelSize) * 3 + TimeTrialTime - 1];
                        NewHighScoreString = "";
                        if (TimeTrialLevelsCompleted > bestScore)
                        {
                           timeTrialData[(TimeTrialLevelSize - MinTimeTrialLevelSize) * 3 + TimeTrialTime - 1] = (byte)TimeTrialLevelsCompleted;
                           SaveTimeTrialData(timeTrialData, "TimeTrialData");
                           NewHighScoreString = "New high score!";
                        }
                        // This break leaves the switch, so the break after this if/else is reached
                        // only while time remains.
                        break;
                     }

                     break;
                  }
               case GameState.TimeTrialCompleted:
                  {
                     // animation

                     if (animationTimeCount < animationTimeDelay)
                     {
                        // The fireworks advance once per animationTimeDelay, not every frame.
                        animationTimeCount += gameTime.ElapsedGameTime.Milliseconds;
                     }
                     else
                     {
                        animationTimeCount = 0;
                        fireworks1.Update();
                        fireworks2.Update();
                        fireworks3.Update();
                     }


                     if (timeCount > 0)
                     {
                        timeCount -= gameTime.ElapsedGameTime.Milliseconds;
                     }

                     // A release that OpenMenuButton reports as its own press does not also leave
                     // this screen.
                     if (!OpenMenuButton.Pressed())
                     {
                        // The player returns to the select screen on a single-finger release once
                        // timeCount has run down.
                        if (oldState.Count()== 1
                                 && !currentState.Any() && timeCount <= 0)
                        {
                           gameState = GameState.TimeTrialSelect;
                           timeCount = menuTimeDelay;
                        }

                     }
                  }
                  break;
               case GameState.RandomLevelCompleted:
                  {
                     // animation
                     if (animationTimeCount < animationTimeDelay)
                     {
                        animationTimeCount += gameTime.ElapsedGameTime.Milliseconds;
                     }
                     else
                     {
                        animationTimeCount = 0;
                        fireworks1.Update();
                        fireworks2.Update();
                     }
                     if (timeCount > 0)
                     {
                        timeCount -= gameTime.ElapsedGameTime.Milliseconds;
                     }

                     if (!OpenMenuButton.Pressed())
                     {
                        if (oldState.Count() == 1
                                 && !currentState.Any() && timeCount <= 0)
                        {
                           // A release here starts another random level of the same size, with the
                           // usual input delay and timeCount refill.
                           gameState = GameState.TimeTrialLevel;
                           currentTimeTrialLevelData = CreateRandomLevel(TimeTrialLevelSize, 0);
                           LoadTimeTrialLevel(currentTimeTrialLevelData);
                           timeTrialCount = TimeTrialDelay;
                           timeCount = menuTimeDelay;
                        }

                     }
                  }
                  break;

               case GameState.Achievements:
                  // These check if the up/down buttons are pressed, making us go backwards and forward through the achievement lists
                  {
                     UpButton.UpdateTint(currentState);
                     DownButton.UpdateTint(currentState);

                     if (UpButton.Pressed())
                     {
                        UpButtonPressed();
                     }
                     else if (DownButton.Pressed())
                     {
                        DownButtonPressed();
                     }


                     //Special code for dragging through achievement list
                     if (oldState.Count() == 1)
                     {
                        //player is dragging through the list
                        if (currentState.Count() == 1)
                        {
                           // Vertical finger movement is summed across the frames of a single
                           // touch.
                           dragCounter += currentState[0].Position.Y - oldState[0].Position.Y;
                        }
                        //player's finger has come off the screen - reset
                        else if (!currentState.Any())
                        {
                           // On release, a net upward drag beyond tolerance acts as Down, and a
                           // net downward drag acts as Up. For example, moving from y 500 to y 380
                           // gives -120, which calls DownButtonPressed if tolerance is smaller
                           // than 120.
                           if (dragCounter < -tolerance &&
                               !UpButton.Pressed() &&
                               !DownButton.Pressed())
                           {
                              DownButtonPressed();
                           }
                           else if (dragCounter > tolerance &&
                               !UpButton.Pressed() &&
                               !DownButton.Pressed())
                           {
                              UpButtonPressed();
                           }
                           // The total is cleared on every release so that the next drag starts
                           // from zero.
                           dragCounter = 0;
                        }
                     }
                  }
                  break;

               case GameState.CongratsScreen:

                  // animation

                  if (animationTimeCount < animationTimeDelay)
                  {
                     animationTimeCount += gameTime.ElapsedGameTime.Milliseconds;
                  }
                  else
                  {
                     animationTimeCount = 0;
                     fireworks1.Update();
                     // The number of fireworks grows with difficulty: Easy updates one, Medium
                     // two, and Hard or Bonus three.
                     if (levelSet != LevelSet.Easy)
                     {
                        fireworks2.Update();
                        if (levelSet != LevelSet.Medium)
                        {
                           fireworks3.Update();
                        }
                     }
                  }


                  if (timeCount > 0)
                  {
                     timeCount -= gameTime.ElapsedGameTime.Milliseconds;
                  }

                  if (!OpenMenuButton.Pressed())
                  {
                     if (oldState.Count() == 1
                              && !currentState.Any() && timeCount <= 0)
                     {
                        // A tracker below levelCount means the current set still has a level at
                        // that index.
                        if (levelListTracker < levelCount)
                        {
                           // a set of if statements testing if a level is purchase locked
                           if (purchased != 1 &&
                               currentPurchaseLockedSet[levelListTracker] &&
                               levelSet == LevelSet.Bonus)
                           {
                              GoToPurchaseScreen();
                           }
                           else
                           {
                              // For a player who has not purchased, locked levels are skipped by
                              // moving the tracker forward. Running off the end wraps to index 0
                              // of the next set, with Bonus wrapping to Easy. The loop then tests
                              // the lock array again, this time at the new index.
                              while (purchased != 1 && currentPurchaseLockedSet[levelListTracker])
                              {
                                 levelListTracker++;
                                 levelNumber++;
                                 if (levelListTracker >= levelCount)
                                 {
                                    levelListTracker = 0;
                                    levelNumber = 1;

                                    if (levelSet == LevelSet.Easy)
                                    {
                                       SetUpMediumLevels();
                                    }
                                    else if (levelSet == LevelSet.Medium)
                                    {
                                       SetUpHardLevels();
                                    }
                                    else if (levelSet == LevelSet.Hard)
                                    {
                                       SetUpBonusLevels();
                                    }
                                    // If our user has more levels, this will be a new level set, since the
                                    // last level of a set doesn't have a next level
                                    else if (levelSet == LevelSet.Bonus)
                                    {
                                       SetUpEasyLevels();
                                    }
                                 }

                              }
                              gameState = GameState.GameLevel;
                              timeCount = menuTimeDelay;
                              Load();
                           }
                        }
                        else
                        {
                           // This is the situation where the player has another levelset
                           if (levelSet == LevelSet.Easy)
                           {
                              levelListTracker = 0;
                              levelNumber = 1;
                              gameState = GameState.GameLevel;
                              timeCount = menuTimeDelay;
                              // The next set is loaded only if its button is active. If it is not,
                              // Load runs with index 0 of the current set.
                              if (MediumButton.isActive)
                              {
                                 SetUpMediumLevels();
                              }
                              Load();
                           }
                           else if (levelSet == LevelSet.Medium)
                           {
                              levelListTracker = 0;
                              levelNumber = 1;
                              gameState = GameState.GameLevel;
                              timeCount = menuTimeDelay;
                              if (HardButton.isActive)
                              {
                                 SetUpHardLevels();
                              }
                              Load();
                           }
                           else if (levelSet == LevelSet.Hard)
                           {
                              levelListTracker = 0;
                              levelNumber = 1;
                              gameState = GameState.GameLevel;
                              timeCount = menuTimeDelay;
                              if (BonusButton.isActive)
                              {
                                 SetUpBonusLevels();
                              }
                              Load();
                           }
                        }
                     }
                  }
                  break;

               case GameState.SelectLevelScreen:
                  {
                     UpdateLevelSetButtonTints();
                     SwitchLevelSetDifficultyButtons();

                     if (oldState.Count() == 1)
                     {
                        // player finger is dragging through a page
                        if (currentState.Count() == 1)
                        {
                           // Horizontal finger movement is summed while a single finger stays
                           // down.
                           dragCounter += currentState[0].Position.X - oldState[0].Position.X;
                        }
                        // players finger is off the screen - we need to check the damn thing
                        else if (!currentState.Any())
                        {
                           // The release height is a fraction of the screen, so a release at y 300
                           // on a 1200-high viewport gives .25.
                           float touchHeight = oldState[0].Position.Y / GraphicsDevice.Viewport.Height;
                           // we don't want to go to the next page if it's not active
                           if (dragCounter < -tolerance &&
                              (touchHeight < rowheight ||
                              touchHeight > (rowheight + (float)EasyButton.DisplayRectangle.Height / GraphicsDevice.Viewport.Height)))
                           {
                              // A leftward swipe moves to the next harder set only if its button
                              // is active. Otherwise it shows the unlock requirement as a
                              // notification.
                              gameState = GameState.SelectLevelScreen;
                              if (levelSet == LevelSet.Easy)
                              {
                                 if (MediumButton.isActive)
                                 {
                                    SetUpMediumLevels();
                                 }
                                 else
                                 {
                                    NotificationMessageBox("Complete 5 easy levels\nto unlock medium levels");
                                 }
                              }
                              else if (levelSet == LevelSet.Medium)
                              {
                                 if (HardButton.isActive)
                                 {
                                    SetUpHardLevels();
                                 }
                                 else
                                 {
                                    NotificationMessageBox("Complete 5 medium levels\nto unlock hard levels");
                                 }
                              }
                              else if (levelSet == LevelSet.Hard)
                              {
                                 if (BonusButton.isActive)
                                 {
                                    SetUpBonusLevels();
                                 }
                                 else
                                 {
                                    NotificationMessageBox("Complete 5 hard levels\nto unlock bonus levels");
                                 }
                              }
                           }
                           // we don't want to go to a next page if it's not active
                           else if (dragCounter > tolerance &&
                              (touchHeight < rowheight ||
                              touchHeight > (rowheight + (float)EasyButton.DisplayRectangle.Height / GraphicsDevice.Viewport.Height)))
                           {
                              // A rightward swipe moves to the easier set. Nothing happens on
                              // Easy, since it has no branch.
                              gameState = GameState.SelectLevelScreen;
                              if (levelSet == LevelSet.Bonus)
                              {
                                 SetUpHardLevels();
                              }
                              else if (levelSet == LevelSet.Hard)
                              {
                                 SetUpMediumLevels();
                              }
                              else if (levelSet == LevelSet.Medium)
                              {
                                 SetUpEasyLevels();
                              }
                           }

                           // otherwise we check if the A level was tapped
                           else
                           {
                              // Thumbnail tints and presses are checked only on the release frame
                              // and only when there was no swipe. Either the visible or the
                              // invisible button can select a level.
                              for (int i = 0; i < thumbnailButtonList.Count; i++)
                              {
                                 thumbnailButtonList[i].UpdateTint(currentState);
                                 thumbnailInvisibleButtonList[i].PlayButtonSound(currentState);
                                 if (thumbnailButtonList[i].Pressed() || thumbnailInvisibleButtonList[i].Pressed())
                                 {
                                    // if the level is purchase locked and we are not purchased, we ask about purchasing
                                    // otherwise we play the level
                                    if (purchased == 1|| !currentPurchaseLockedSet[i])
                                    {
                                       // The tracker is the zero-based index in the set, and
                                       // levelNumber is the one-based number shown for it.
                                       levelListTracker = i;
                                       levelNumber = i + 1;
                                       Load();
                                       gameState = GameState.GameLevel;
                                    }
                                    else
                                    {
                                       GoToPurchaseScreen();
                                    }
                                 }
                              }
                           }
                           // The drag total is cleared on every release, whether the result was a
                           // swipe or a tap.
                           dragCounter = 0;
                        }
                     }
                  }
                  break;

               case GameState.GameLevel:
                  {
                     // This creates buttons for the instructions popup
                     InstructionsSetup();

                     // These do undo, reset, and tile movement
                     if (UndoButton.Pressed())
                     {
                        UndoHelperNew();
                        pressTimeCount = pressTimeDelay;
                     }
                     else if (UndoButton.DisplayRectangle.Contains(mouseX, mouseY) && oldState.Count() == 1)
                     {
                        if (pressTimeCount > 0)
                        {
                           pressTimeCount -= gameTime.ElapsedGameTime.Milliseconds;
                        }
                        else
                        {
                           UndoHelperNew();
                           pressTimeCount = pressTimeDelay;
                        }
                     }
                     else if (ResetLevelButton.Pressed())
                     {
                        // Here the confirmed reset simply reloads the current level through Load.
                        ConfirmActionMessageBox("Are you sure you want to reset this level?", Load);
                     }
                     else if (currentState.Count() == 1)
                     {
                        for (int i = 0; i < tileRows; i++)
                        {
                           for (int j = 0; j < tileColumns; j++)
                           {
                              if (grid[i, j].DisplayRectangle.Contains(mouseX, mouseY) && grid[i, j].steps > 0)
                              {
                                 // The same rule as in time trials applies: a tile is accepted
                                 // only if it is one orthogonal step from playerpos and still has
                                 // steps left.
                                 if (Math.Abs(j - (int)playerpos.Y) == 1 && i - (int)playerpos.X == 0 || Math.Abs(i - (int)playerpos.X) == 1 && j - (int)playerpos.Y == 0)
                                 {
                                    ReduceGridSteps(i, j);
                                 }
                              }
                           }
                        }
                     }

                     // Updates only done on level 1
                     if (levelSet == LevelSet.Easy && levelListTracker == 0)
                     {
                        // the red border is shown for one flash time, then hidden for one flash time
                        if (redBorderTimer < redBorderFlashTime)
                        {
                           redBorderTimer += gameTime.ElapsedGameTime.Milliseconds;
                           redBorderIsActive = true;
                        }
                        else if (redBorderTimer < redBorderFlashTime * 2)
                        {
                           redBorderTimer += gameTime.ElapsedGameTime.Milliseconds;
                           redBorderIsActive = false;
                        }
                        else
                        {
                           // When the timer reaches twice the flash time it goes back to zero for
                           // one frame, without changing the flag, and then the cycle repeats. For
                           // example, a 500 ms flash time shows the border from 0 to 499, hides it
                           // from 500 to 999, and resets at 1000.
                           redBorderTimer = 0;
                        }
                     }

                     ResetLevelButton.UpdateTint(currentState);
                     UndoButton.UpdateTint(currentState);

                     if (remainingStepsInLevel == 0)
                     {
                        // Once every step in the level is used up, UpdateLevel takes over the
                        // advance.
                        UpdateLevel();
                     }
                     // The stuck check runs after the completion check, as in time trials.
                     CheckIfStuck();
                  }
                  break;

               default:
                  break;

            }
         }

         // This must be the last touch-related step. Every release test above compares this
         // frame's touches against the previous frame's.
         oldState = currentState;

         // for easy exit
         if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
         {
            // The Back button is checked after all state handling, whatever layer is open.
            BackButtonPressed();
         }

         base.Update(gameTime);
      }
   }
}
