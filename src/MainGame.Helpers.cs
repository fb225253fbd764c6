/*
 * Helper methods for the game's drawing, layout and saving. The layout helpers turn fractions of
 * the viewport into pixel rectangles and positions, and the text helpers scale a SpriteFont string
 * from its measured size so it fills a chosen height or width. Level loading writes `level`, the
 * tile counts and the step counters, and then `SetupGrid` sizes and builds the playfield from
 * them. Progress and time-trial data are fixed-length byte arrays written to isolated storage.
 * `UpdateLevel` marks the current level as cleared before it advances `levelListTracker`.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PathToOblivion
{
    public partial class MainGame : Game
    {
        // One white pixel, made once and tinted to each rectangle's colour
        private Texture2D rectangleTexture;

        /// <summary>
        /// The 1x1 texture is created on the first call, when `GraphicsDevice` exists, and is
        /// reused after that. Stretching it to `coords` with a tint gives a solid rectangle. Like
        /// every `spriteBatch.Draw` here, this must run between the batch's Begin and End.
        /// </summary>
        private void DrawRectangle(Rectangle coords, Color color)
        {
            if (rectangleTexture == null)
            {
                rectangleTexture = new Texture2D(GraphicsDevice, 1, 1);
                rectangleTexture.SetData(new[] { Color.White });
            }
            spriteBatch.Draw(rectangleTexture, coords, color);
        }

        /// <summary>
        /// Opens the shared message box in confirm mode by storing the text and the callback in
        /// fields that the message box code reads later. Nothing runs until the user acts.
        /// </summary>
        public void ConfirmActionMessageBox(string text, Action method)
        {
            msgBoxText = text;
            msgBoxAction = method;
            msgBoxOpen = true;
        }

        /// <summary>
        /// Opens the same shared message box in notification mode. It sets `notificationOnly` and
        /// stores no action, unlike the confirm path.
        /// </summary>
        public void NotificationMessageBox(string text)
        {
            msgBoxText = text;
            msgBoxOpen = true;
            notificationOnly = true;
        }

        /// <summary>
        /// Picks the smaller of the two fit scales so the text fills at most `imageScale` of the
        /// box in both directions. For example, a 200x50 box with text measured at 100x20 and a
        /// factor of 0.75 gives scaleX 1.5 and scaleY 1.875. The scale is 1.5, the text becomes
        /// 150x30, and it is placed 25 px in and 10 px down, centred.
        /// </summary>
        public static void DrawStringInButton(SpriteBatch spriteBatch, SpriteFont font, string strToDraw, Rectangle boundaries, Color buttonTextColor, float imageScale = 0.75f)
        {
            Vector2 text_size = font.MeasureString(strToDraw);
            float scaleX = boundaries.Width / text_size.X * imageScale;
            float scaleY = boundaries.Height / text_size.Y * imageScale;
            float scale = Math.Min(scaleX, scaleY);
            int calculated_text_sizeX = (int)Math.Round(text_size.X * scale);
            int calculated_text_sizeY = (int)Math.Round(text_size.Y * scale);
            Vector2 drawPosition = new Vector2();
            // Both operands are ints here, so the halving truncates, and centring can be off by
            // one pixel.
            drawPosition.X = ((boundaries.Width - calculated_text_sizeX) / 2 + boundaries.X);
            drawPosition.Y = ((boundaries.Height - calculated_text_sizeY) / 2 + boundaries.Y);
            float layerDepth = 0f;
            Vector2 origin = Vector2.Zero;
            float rotation = 0.0f;
            SpriteEffects spriteEffects = SpriteEffects.None;
            spriteBatch.DrawString(font, strToDraw, drawPosition, buttonTextColor, rotation, origin, scale, spriteEffects, layerDepth);
        }

        /// <summary>
        /// Draws up to `numberOfAchievementsOnScreen` rows, starting at
        /// `AchievementListStartingPosition` in `achievementsList`. Rows are stacked from
        /// `startYPos` in steps of `rectangleHeight` (fractions of the screen) and are horizontally
        /// centred. Once the list runs out no more rows are added, so `rectangleList[i]` always
        /// lines up with row i.
        /// </summary>
        public void DrawAchievements(int AchievementListStartingPosition)
        {
            List<Rectangle> rectangleList = new List<Rectangle>();

            for (int i = 0; i < numberOfAchievementsOnScreen; i++) //prepare the list of recatangle buttons
            {
                if (achievementsList.Count > AchievementListStartingPosition + i)
                {
                    rectangleList.Add(CreateRectangle((1f - rectangleWidth) / 2, startYPos + i * rectangleHeight, rectangleWidth, rectangleHeight));
                    DrawAchievement(achievementsList[AchievementListStartingPosition + i], rectangleList[i]);
                }
            }
        }

        /// <summary>
        /// Lays out one achievement row. The name's scale makes it 3/8 of the row height, and its
        /// top is placed so it ends exactly at the row's vertical middle. The description starts at
        /// the middle with the same 3/8 height. The points value is scaled to 3/4 of the row
        /// height, right-aligned with a margin of two buffers, and centred vertically.
        /// </summary>
        public void DrawAchievement(Achievement achievement, Rectangle rectangle)
        {
            Texture2D backgroundTexture = lightBlueTexture;
            // Met achievements get the yellow background instead of the light blue one.
            if (achievement.conditionMet)
            {
                backgroundTexture = yellowTexture;
            }

            spriteBatch.Draw(backgroundTexture, rectangle, Color.White);  //draw the background image with the light texture in background  

            SpriteFont textFont = boldFont;
            float nameScale = rectangle.Height / textFont.MeasureString(achievement.name).Y / 2 * 0.75f;
            spriteBatch.DrawString(textFont, achievement.name, new Vector2(rectangle.X + buffer * 2, rectangle.Y + rectangle.Height / 2 - textFont.MeasureString(achievement.name).Y * nameScale), Color.Black, 0f, Vector2.Zero, nameScale, SpriteEffects.None, 0f);

            textFont = font;
            float descriptionScale = rectangle.Height / textFont.MeasureString(achievement.description).Y / 2 * 0.75f;
            spriteBatch.DrawString(textFont, achievement.description, new Vector2(rectangle.X + buffer * 2, rectangle.Y + rectangle.Height / 2), Color.Black, 0f, Vector2.Zero, descriptionScale, SpriteEffects.None, 0f);

            float pointsScale = rectangle.Height / textFont.MeasureString(achievement.points.ToString()).Y * 0.75f;
            spriteBatch.DrawString(textFont, achievement.points.ToString(), new Vector2(rectangle.X + rectangle.Width - textFont.MeasureString(achievement.points.ToString()).X * pointsScale - buffer * 2, rectangle.Y + (rectangle.Height - textFont.MeasureString(achievement.points.ToString()).Y * pointsScale) / 2), Color.Black, 0f, Vector2.Zero, pointsScale, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Places the optional side image in the rightmost quarter of the button, inset by `buffer`
        /// on every side. For a 200x50 button at x=0 with a buffer of 5, the image is drawn at
        /// (155,5) and is 40x40.
        /// </summary>
        public void DrawButtonRightImage(Button button)
        {
            if (button.rightImage != null)
            {
                spriteBatch.Draw(button.rightImage, new Rectangle((int)(button.DisplayRectangle.Right - button.DisplayRectangle.Width / 4f + buffer), (int)(button.DisplayRectangle.Y + buffer), (int)(button.DisplayRectangle.Width / 4f - buffer * 2), (int)(button.DisplayRectangle.Height - buffer * 2)), Color.White);
            }
        }

        /// <summary>
        /// Same placement as the untinted overload, with the caller's tint applied, which
        /// `DrawButton` uses to grey out inactive buttons.
        /// </summary>
        public void DrawButtonRightImage(Button button, Color tint)
        {
            if (button.rightImage != null)
            {
                spriteBatch.Draw(button.rightImage, new Rectangle((int)(button.DisplayRectangle.Right - button.DisplayRectangle.Width / 4f + buffer), (int)(button.DisplayRectangle.Y + buffer), (int)(button.DisplayRectangle.Width / 4f - buffer * 2), (int)(button.DisplayRectangle.Height - buffer * 2)), tint);
            }
        }

        /// <summary>
        /// Draws a square in the top-left corner whose side is the title bar's pixel height less
        /// `bufferLarger` on both sides, so it sits inside the title shading.
        /// </summary>
        public void DrawHeaderLeftImage(Texture2D texture)
        {
            spriteBatch.Draw(texture, new Rectangle((int)bufferLarger, (int)bufferLarger, (int)(titleShadingHeight * GraphicsDevice.Viewport.Height - bufferLarger * 2), (int)(titleShadingHeight * GraphicsDevice.Viewport.Height - bufferLarger * 2)), Color.White);
        }

        /// <summary>
        /// Mirrors `DrawHeaderLeftImage` on the right: the square's left edge is the viewport width
        /// minus its side and one `bufferLarger`.
        /// </summary>
        public void DrawHeaderRightImage(Texture2D texture)
        {
            float imageSize = (titleShadingHeight * GraphicsDevice.Viewport.Height - bufferLarger * 2);
            spriteBatch.Draw(texture, new Rectangle((int)(GraphicsDevice.Viewport.Width - imageSize - bufferLarger), (int)bufferLarger, (int)imageSize, (int)imageSize), Color.White);
        }

        /// <summary>
        /// Same as the untinted overload, with the caller's tint applied.
        /// </summary>
        public void DrawHeaderRightImage(Texture2D texture, Color tint)
        {
            float imageSize = (titleShadingHeight * GraphicsDevice.Viewport.Height - bufferLarger * 2);
            spriteBatch.Draw(texture, new Rectangle((int)(GraphicsDevice.Viewport.Width - imageSize - bufferLarger), (int)bufferLarger, (int)imageSize, (int)imageSize), tint);
        }

        /// <summary>
        /// Active buttons use their own tint and text colour. Inactive ones draw the background and
        /// side image in gray, but the text keeps `TextColor`. Bold buttons switch to `boldFont`.
        /// </summary>
        public void DrawButton(Button button)
        {
            if (button.isActive)
            {
                spriteBatch.Draw(button.image, button.DisplayRectangle, button.ButtonTint);
                DrawButtonRightImage(button);
            }
            else
            {
                spriteBatch.Draw(button.image, button.DisplayRectangle, Color.Gray);
                DrawButtonRightImage(button, Color.Gray);
            }

            SpriteFont buttonFont = font;
            if (button.isBold)
            {
                buttonFont = boldFont;
            }
            DrawStringInButton(spriteBatch, buttonFont, button.text, button.DisplayRectangle, button.TextColor);
        }

        /// <summary>
        /// Here `scale` is passed on as the fraction of the button that `DrawStringInButton` may
        /// fill, not as a direct font scale. Unlike the plain overload, inactive buttons also get
        /// gray text.
        /// </summary>
        public void DrawButton(Button button, float scale)
        {
            SpriteFont buttonFont = font;
            if (button.isBold)
            {
                buttonFont = boldFont;
            }
            if (button.isActive)
            {
                spriteBatch.Draw(button.image, button.DisplayRectangle, button.ButtonTint);
                DrawButtonRightImage(button);
                DrawStringInButton(spriteBatch, buttonFont, button.text, button.DisplayRectangle, button.TextColor, scale);
            }
            else
            {
                spriteBatch.Draw(button.image, button.DisplayRectangle, Color.Gray);
                DrawButtonRightImage(button, Color.Gray);
                DrawStringInButton(spriteBatch, buttonFont, button.text, button.DisplayRectangle, Color.Gray, scale);
            }
        }

        /// <summary>
        /// Applies the caller's tint to the background whatever `isActive` is, and draws the side
        /// image untinted.
        /// </summary>
        public void DrawButton(Button button, Color tint)
        {
            spriteBatch.Draw(button.image, button.DisplayRectangle, tint);
            DrawButtonRightImage(button);
            SpriteFont buttonFont = font;
            if (button.isBold)
            {
                buttonFont = boldFont;
            }
            DrawStringInButton(spriteBatch, buttonFont, button.text, button.DisplayRectangle, button.TextColor);
        }

        /// <summary>
        /// The bold flag wins over `fontOverride`: a bold button is always drawn with `boldFont`.
        /// </summary>
        public void DrawButton(Button button, SpriteFont fontOverride)
        {
            SpriteFont buttonFont = fontOverride;
            if (button.isBold)
            {
                buttonFont = boldFont;
            }
            if (button.isActive)
            {
                spriteBatch.Draw(button.image, button.DisplayRectangle, button.ButtonTint);
                DrawButtonRightImage(button);
                DrawStringInButton(spriteBatch, buttonFont, button.text, button.DisplayRectangle, button.TextColor);
            }
            else
            {
                spriteBatch.Draw(button.image, button.DisplayRectangle, Color.Gray);
                DrawButtonRightImage(button, Color.Gray);
                DrawStringInButton(spriteBatch, buttonFont, button.text, button.DisplayRectangle, Color.Gray);
            }
        }

        /// <summary>
        /// Draws only the label, in the regular font, with no background or side image.
        /// </summary>
        public void DrawButtonString(Button button)
        {
            DrawStringInButton(spriteBatch, font, button.text, button.DisplayRectangle, button.TextColor);
        }

        /// <summary>
        /// The scale makes the text's height equal to the given fraction of the screen height. For
        /// example, 0.05 on a 480 px screen with a measured height of 40 gives a scale of 0.6. The
        /// scaled width is then centred, and the top edge is placed at the given fraction of the
        /// height.
        /// </summary>
        public void DrawStringHorizontalCentered(SpriteFont font, string textToDraw, float scaleTextAsFractionOfScreenHeight, float yPositionStartInScreenHeights, Color color)
        {
            float scale = scaleTextAsFractionOfScreenHeight * GraphicsDevice.Viewport.Height / font.MeasureString(textToDraw).Y;
            spriteBatch.DrawString(font, textToDraw, new Vector2((GraphicsDevice.Viewport.Width - font.MeasureString(textToDraw).X * scale) / 2, GraphicsDevice.Viewport.Height * yPositionStartInScreenHeights), color, 0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Scales the text so its width spans the viewport less one buffer on each side. Height
        /// follows the same scale, so the result's height depends only on the string's aspect
        /// ratio.
        /// </summary>
        public void DrawStringFullScreenHorizontally(SpriteFont font, string textToDraw, float yPositionStartInScreenHeights, Color color)
        {
            float scale = (GraphicsDevice.Viewport.Width - buffer * 2) / font.MeasureString(textToDraw).X;
            spriteBatch.DrawString(font, textToDraw, new Vector2(buffer, GraphicsDevice.Viewport.Height * yPositionStartInScreenHeights), color, 0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Same height-based scaling as the centred version, with the left edge one buffer from the
        /// screen edge.
        /// </summary>
        public void DrawStringLeftAligned(SpriteFont font, string textToDraw, float scaleTextAsFractionOfScreenHeight, float yPositionStartInScreenHeights, Color color)
        {
            float scale = scaleTextAsFractionOfScreenHeight * GraphicsDevice.Viewport.Height / font.MeasureString(textToDraw).Y;
            spriteBatch.DrawString(font, textToDraw, new Vector2(buffer, GraphicsDevice.Viewport.Height * yPositionStartInScreenHeights), color, 0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Draws nothing. It returns the width that the height-scaled text would take, as a
        /// fraction of the screen width, so callers can lay out around it.
        /// </summary>
        public float ScaleStringCenteredAndReturnX(SpriteFont font, string textToDraw, float scaleTextAsFractionOfScreenHeight)
        {
            float scale = scaleTextAsFractionOfScreenHeight * GraphicsDevice.Viewport.Height / font.MeasureString(textToDraw).Y;
            return font.MeasureString(textToDraw).X * scale / GraphicsDevice.Viewport.Width;
        }

        /// <summary>
        /// Text width is fixed at half the screen, centred on `centerofTextinScreenWidth`. The y
        /// position is the screen height minus half the vertical margin left by the grid, then
        /// raised by `emptyTilesOffset` tiles. For a vertically centred grid, that is
        /// `emptyTilesOffset` tiles above the grid's bottom edge. It depends on `gridSize` and
        /// `tileRows` from `SetupGrid`.
        /// </summary>
        public void DrawInstructionsString(SpriteFont font, string textToDraw, float centerofTextinScreenWidth, int emptyTilesOffset, Color color)
        {
            float yPos = ((GraphicsDevice.Viewport.Height - gridSize * tileRows) / 2 + emptyTilesOffset * gridSize);
            float textWidth = 0.5f;
            float availableScreenWidth = textWidth * GraphicsDevice.Viewport.Width;
            float scale = availableScreenWidth / font.MeasureString(textToDraw).X;
            spriteBatch.DrawString(font, textToDraw, new Vector2(GraphicsDevice.Viewport.Width * centerofTextinScreenWidth - font.MeasureString(textToDraw).X * scale / 2, GraphicsDevice.Viewport.Height - yPos), color, 0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Computes the same position as `DrawInstructionsString`, but for the field `font`. It
        /// shrinks the scale when the half-screen-wide text would be taller than 75% of the space
        /// between that y distance and the bottom shading. The returned box can therefore be
        /// smaller than what `DrawInstructionsString` draws for the same text.
        /// </summary>
        public Rectangle CreateInstructionsBox(string textToDraw, float centerofTextinScreenWidth, int emptyTilesOffset)
        {
            float yPos = ((GraphicsDevice.Viewport.Height - gridSize * tileRows) / 2 + emptyTilesOffset * gridSize);
            float availableSpaceHeight = (yPos - bottomShadingHeight * GraphicsDevice.Viewport.Height) * 0.75f;
            float textWidth = 0.5f;
            float availableScreenWidth = textWidth * GraphicsDevice.Viewport.Width;
            float scale = availableScreenWidth / font.MeasureString(textToDraw).X;
            if (font.MeasureString(textToDraw).Y * scale > availableSpaceHeight)
            {
                scale = availableSpaceHeight / font.MeasureString(textToDraw).Y;
            }

            return new Rectangle((int)(GraphicsDevice.Viewport.Width * centerofTextinScreenWidth - font.MeasureString(textToDraw).X * scale / 2), (int)(GraphicsDevice.Viewport.Height - yPos), (int)(font.MeasureString(textToDraw).X * scale), (int)(font.MeasureString(textToDraw).Y * scale));
        }

        /// <summary>
        /// Text height is half the title bar, and its top is a quarter of the bar down, so it sits
        /// vertically centred in the bar. With a bar of 0.2 screen heights, the text spans 0.05 to
        /// 0.15.
        /// </summary>
        public void DrawHeader(string textToDraw)
        {
            float barHeight = titleShadingHeight;
            float scaleTextAsFraction = barHeight / 2;
            float yPositionStart = barHeight / 4 * 2;
            DrawStringHorizontalCentered(headerFont, textToDraw, scaleTextAsFraction, yPositionStart / 2, Color.White);
        }

        /// <summary>
        /// Same centring as the white overload, in the given colour.
        /// </summary>
        public void DrawHeader(string textToDraw, Color color)
        {
            float barHeight = titleShadingHeight;
            float scaleTextAsFraction = barHeight / 2;
            float yPositionStart = barHeight / 4 * 2;
            DrawStringHorizontalCentered(headerFont, textToDraw, scaleTextAsFraction, yPositionStart / 2, color);
        }

        /// <summary>
        /// Scales the header font so the text is `buttonHeight` tall and places it one buffer from
        /// the top. It is left-aligned, centred or right-aligned by `textAlignment`, and any other
        /// value draws nothing.
        /// </summary>
        public void DrawLevelHeader(string textToDraw, position textAlignment, Color color)
        {
            float scale = buttonHeight / headerFont.MeasureString(textToDraw).Y;
            if (textAlignment == position.Left)
            {
                spriteBatch.DrawString(headerFont, textToDraw, new Vector2(buffer, buffer), color, 0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
            }
            else if (textAlignment == position.Centre)
            {
                spriteBatch.DrawString(headerFont, textToDraw, new Vector2((GraphicsDevice.Viewport.Width - headerFont.MeasureString(textToDraw).X * scale) * 0.5f, buffer), color, 0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
            }
            else if (textAlignment == position.Right)
            {
                spriteBatch.DrawString(headerFont, textToDraw, new Vector2(GraphicsDevice.Viewport.Width - headerFont.MeasureString(textToDraw).X * scale - buffer, buffer), color, 0f, Vector2.Zero, scale, SpriteEffects.None, 0f);
            }
        }

        /// <summary>
        /// Converts fractional position and size to pixels, truncating each value separately.
        /// </summary>
        public Rectangle CreateRectangle(float xPositionInScreenWidths, float yPositionInScreenHeights, float widthInScreenWidths, float heightInScreenHeights)
        {
            return new Rectangle((int)(GraphicsDevice.Viewport.Width * xPositionInScreenWidths), (int)(GraphicsDevice.Viewport.Height * yPositionInScreenHeights), (int)(GraphicsDevice.Viewport.Width * widthInScreenWidths), (int)(GraphicsDevice.Viewport.Height * heightInScreenHeights));
        }

        /// <summary>
        /// Height is taken from the width in pixels divided by `divideWidthByThisForLength`, so the
        /// aspect ratio stays fixed whatever the screen shape. On an 800 px wide screen, a width of
        /// 0.5 gives 400x100. The given point is the centre.
        /// </summary>
        public Rectangle CreateButtonRectangleCentered(float xPositionCenterInScreenWidths, float yPositionCenterInScreenHeights, float widthInScreenWidths, float divideWidthByThisForLength = 4f)
        {
            int WIDTH = (int)(GraphicsDevice.Viewport.Width * widthInScreenWidths);
            int HEIGHT = (int)(GraphicsDevice.Viewport.Width * widthInScreenWidths / divideWidthByThisForLength);
            return new Rectangle((int)(GraphicsDevice.Viewport.Width * xPositionCenterInScreenWidths - WIDTH / 2), (int)(GraphicsDevice.Viewport.Height * yPositionCenterInScreenHeights - HEIGHT / 2), WIDTH, HEIGHT);
        }

        /// <summary>
        /// The side comes from the screen height only, so the button stays square on any screen.
        /// The given point is the centre.
        /// </summary>
        public Rectangle CreateButtonSquareCentered(float xPositionCenterInScreenWidths, float yPositionCenterInScreenHeights, float HEIGHT_InScreenHeights)
        {
            int HEIGHT = (int)(GraphicsDevice.Viewport.Height * HEIGHT_InScreenHeights);
            int WIDTH = HEIGHT;
            return new Rectangle((int)(GraphicsDevice.Viewport.Width * xPositionCenterInScreenWidths - WIDTH / 2), (int)(GraphicsDevice.Viewport.Height * yPositionCenterInScreenHeights - HEIGHT / 2), WIDTH, HEIGHT);
        }

        /// <summary>
        /// Same fixed 4:1 shape as the centred version, but anchored at its top-left corner.
        /// </summary>
        public Rectangle CreateButtonRectangle(float xPositionInScreenWidths, float yPositionInScreenHeights, float widthInScreenWidths)
        {
            int WIDTH = (int)(GraphicsDevice.Viewport.Width * widthInScreenWidths);
            int HEIGHT = (int)(GraphicsDevice.Viewport.Width * widthInScreenWidths / 4);
            return new Rectangle((int)(GraphicsDevice.Viewport.Width * xPositionInScreenWidths), (int)(GraphicsDevice.Viewport.Height * yPositionInScreenHeights), WIDTH, HEIGHT);
        }

        /// <summary>
        /// A square whose side is a fraction of the screen height, placed flush against the
        /// top-right corner.
        /// </summary>
        public Rectangle CreateTopRightButtonSquare(float heightInScreenHeights)
        {
            int HEIGHT = (int)(GraphicsDevice.Viewport.Height * heightInScreenHeights);
            int WIDTH = HEIGHT;
            int Xoffset = GraphicsDevice.Viewport.Width - WIDTH;
            int Yoffset = 0;
            return new Rectangle(Xoffset, Yoffset, WIDTH, HEIGHT);
        }

        /// <summary>
        /// Converts a fraction of the screen width to pixels, without truncation.
        /// </summary>
        public float CreateXLocation(float positionInScreenWidths)
        {
            return (GraphicsDevice.Viewport.Width * positionInScreenWidths);
        }

        /// <summary>
        /// Converts a fraction of the screen height to pixels, without truncation.
        /// </summary>
        public float CreateYLocation(float positionInScreenHeights)
        {
            return (GraphicsDevice.Viewport.Height * positionInScreenHeights);
        }

        /// <summary>
        /// `FileMode.Create` replaces any existing file, so the file ends up holding just this one
        /// byte.
        /// </summary>
        public void SaveFileWithByte(string filename, byte b)
        {
            using IsolatedStorageFile savegameStorage = IsolatedStorageFile.GetUserStoreForApplication();
            IsolatedStorageFileStream fileStream = savegameStorage.OpenFile(filename, FileMode.Create);
            if (fileStream != null)
            {
                fileStream.WriteByte(b);
                fileStream.Close();
            }
        }

        /// <summary>
        /// With `completion` set, marks the entry at `levelListTracker` as cleared and ends
        /// first-time play before saving. Callers must therefore save before advancing the tracker.
        /// Exactly the first 8 bytes are written, so `dataset` needs at least 8 entries, and the
        /// old file is replaced.
        /// </summary>
        public void SaveProgress(byte[] dataset, string filename, bool completion = true)
        {
            if (completion)
            {
                dataset[levelListTracker] = 1; //level has been cleared.

                if (firstTimePlaying)
                {
                    firstTimePlaying = false;
                }
            }
            using IsolatedStorageFile savegameStorage = IsolatedStorageFile.GetUserStoreForApplication(); // Gets the container for the app or the game
            IsolatedStorageFileStream fileStream = savegameStorage.OpenFile(filename, FileMode.Create);
            if (fileStream != null)
            {
                fileStream.Write(dataset, 0, 8); // Write it all to the stream.
                fileStream.Close(); // Close the stream; important that we do this.
            }
        }

        /// <summary>
        /// Resets each level set to a fresh all-zero 8-byte array and saves it with `completion`
        /// false, so no level is marked. It then zeroes the three unlock flags both on disk and in
        /// memory and refreshes the level-set buttons to match.
        /// </summary>
        public void ClearAllProgress()
        {
            easyLevelData = new byte[8];
            SaveProgress(easyLevelData, "EasyLevelProgress", false);
            mediumLevelData = new byte[8];
            SaveProgress(mediumLevelData, "MediumLevelProgress", false);
            hardLevelData = new byte[8];
            SaveProgress(hardLevelData, "HardLevelProgress", false);
            bonusLevelData = new byte[8];
            SaveProgress(bonusLevelData, "BonusLevelProgress", false);
            SaveFileWithByte("MediumUnlocked", 0);
            mediumUnlocked = 0;
            SaveFileWithByte("HardUnlocked", 0);
            hardUnlocked = 0;
            SaveFileWithByte("AllComplete", 0);
            allComplete = 0;
            UpdateSelectLevelSetButtons();
        }

        /// <summary>
        /// Writes exactly 18 bytes, the same length `LoadTimeTrialData` reads back.
        /// </summary>
        public void SaveTimeTrialData(byte[] dataset, string filename)
        {
            using IsolatedStorageFile savegameStorage = IsolatedStorageFile.GetUserStoreForApplication(); // Gets the container for the app or the game
            IsolatedStorageFileStream fileStream = savegameStorage.OpenFile(filename, FileMode.Create);
            if (fileStream != null)
            {
                fileStream.Write(dataset, 0, 18); // Write it all to the stream.
                fileStream.Close(); // Close the stream; important that we do this.
            }
        }

        /// <summary>
        /// Returns an 18-byte array that stays all zeros if the file is missing, cannot be opened
        /// (a notification is shown) or reads no bytes. A short read keeps the bytes it got and
        /// leaves the rest as zero.
        /// </summary>
        public byte[] LoadTimeTrialData(IsolatedStorageFile savegameStorage, string filename)
        {
            byte[] dataset = new byte[18];

            if (savegameStorage.FileExists(filename))
            {
                IsolatedStorageFileStream fileStream = null;
                try
                {
                    fileStream = savegameStorage.OpenFile(filename, FileMode.Open);
                }
                catch (IsolatedStorageException)
                { NotificationMessageBox("Error with loading/saving.\nPlease contact developer@studio.example."); }
                if (fileStream != null)
                {
                    byte[] data = new byte[18];
                    int numBytes = fileStream.Read(data, 0, 18);

                    if (numBytes > 0)
                    {
                        dataset = data;
                    }
                    fileStream.Close();
                }
            }
            return dataset;
        }

        /// <summary>
        /// Updates to next level and saves progress.
        /// </summary>
        public void UpdateLevel()
        {
            // For each set, records the level count and saves with `completion` true, which marks
            // the current `levelListTracker` entry as cleared.
            if (levelSet == LevelSet.Easy)
            {
                levelCount = easyLevels.Count();
                SaveProgress(easyLevelData, "EasyLevelProgress"); //Marks the level as cleared and saves the progress.
            }
            else if (levelSet == LevelSet.Medium)
            {
                levelCount = mediumLevels.Count();
                SaveProgress(mediumLevelData, "MediumLevelProgress");
            }
            else if (levelSet == LevelSet.Hard)
            {
                levelCount = hardLevels.Count();
                SaveProgress(hardLevelData, "HardLevelProgress");
            }
            else if (levelSet == LevelSet.Bonus)
            {
                levelCount = bonusLevels.Count();
                SaveProgress(bonusLevelData, "BonusLevelProgress");
            }

            // Runs after the save so the buttons reflect the new progress. The tracker and level
            // number advance only after that.
            UpdateSelectLevelSetButtons();
            levelListTracker++;
            levelNumber++;
            gameState = GameState.CongratsScreen;
        }

        /// <summary>
        /// Builds a small, separate grid of cells for previewing a level. The cell size comes from
        /// `thumbnailHeight` and the row count. `dimensionOffset` shifts narrow levels right so
        /// they sit centred in a square area. With 6 rows, 4 columns and 10 px cells, the offset is
        /// 10, so the 40 px wide grid is centred in 60 px. Wider-than-tall levels get a negative
        /// offset.
        /// </summary>
        public GridCell[,] CreateThumbnail(int[,] level, float horizOffset, float verticalOffset)
        {
            int tempRows = level.GetLength(0);
            int tempColumns = level.GetLength(1);
            float cellDimension = thumbnailHeight / tempRows;

            GridCell[,] thumbnail = new GridCell[tempRows, tempColumns];
            float dimensionOffset = (tempRows - tempColumns) * cellDimension / 2;
            for (int i = 0; i < tempRows; i++)
            {
                for (int j = 0; j < tempColumns; j++)
                {
                    thumbnail[i, j] = new GridCell(level[i, j]);
                    thumbnail[i, j].DisplayRectangle = new Rectangle((int)(horizOffset + dimensionOffset + j * cellDimension), (int)(verticalOffset + i * cellDimension), (int)cellDimension, (int)cellDimension);
                }
            }
            return thumbnail;
        }

        /// <summary>
        /// Sets the level and start position from index `tracker`, then clears the step count and
        /// histories before `SetupGrid`, which adds to `remainingStepsInLevel`. The total is
        /// captured after the grid is built. The cleared marker is read from `dataset` at
        /// `levelListTracker`.
        /// </summary>
        public void LoadLevel(List<int[,]> localLevelList, List<Vector2> localPosList, int tracker, byte[] dataset)
        {
            level = localLevelList[tracker];
            CurrentLevelStartPos = localPosList[tracker];
            playerpos = CurrentLevelStartPos;
            remainingStepsInLevel = 0;
            PositionHistory.Clear();
            TeleportHistory.Clear();
            tileRows = level.GetLength(0);
            tileColumns = level.GetLength(1);
            SetupGrid();
            totalStepsInLevel = remainingStepsInLevel;
            if (dataset[levelListTracker] == 1)
                levelCleared = "*";
            else
                levelCleared = "";
            timeCount = menuTimeDelay;
        }
        /// <summary>
        /// Same reset and grid build as `LoadLevel`, but it neither records `CurrentLevelStartPos`
        /// nor sets a cleared marker.
        /// </summary>
        public void LoadTimeTrialLevel(Tuple<int[,], Vector2> input)
        {
            level = input.Item1;
            playerpos = input.Item2;
            remainingStepsInLevel = 0;
            PositionHistory.Clear();
            TeleportHistory.Clear();
            tileRows = level.GetLength(0);
            tileColumns = level.GetLength(1);
            SetupGrid();
            totalStepsInLevel = remainingStepsInLevel;
            timeCount = menuTimeDelay;
        }

        /// <summary>
        /// Rebuilds the level from the stored time-trial tuple, which resets the position,
        /// histories and step counters.
        /// </summary>
        public void ResetTimeTrialLevel()
        {
            LoadTimeTrialLevel(currentTimeTrialLevelData);
        }

        /// <summary>
        /// Needs `level`, `tileRows` and `tileColumns` set first. Tiles start at full screen height
        /// per row. When they would span 96% of the width or more, they are shrunk to fit 96% of
        /// the width. When they would then exceed the space between the title and bottom shading
        /// (times 0.94), they are shrunk again and centred. For example, on 800x480 with 6x10
        /// tiles, 80 px tiles fill the width and become 76 px at offset (16,12). With both shading
        /// heights at 0.1, the second limit of 0.752 then gives 60 px tiles at offset (100,60).
        /// </summary>
        public void SetupGrid()
        {
            gridSize = graphics.GraphicsDevice.Viewport.Height / tileRows;
            int xOffset = ((graphics.GraphicsDevice.Viewport.Width - gridSize * tileColumns) / 2);
            int yOffset = 0;
            //scale it down if it's going over 96% of the width
            float tileScalingFactor = 0.96f;
            if ((float)(gridSize * tileColumns) / GraphicsDevice.Viewport.Width >= tileScalingFactor)
            {
                gridSize = (int)(graphics.GraphicsDevice.Viewport.Width * tileScalingFactor) / tileColumns;
                xOffset = (int)((graphics.GraphicsDevice.Viewport.Width - graphics.GraphicsDevice.Viewport.Width * tileScalingFactor) / 2);
                yOffset = (graphics.GraphicsDevice.Viewport.Height - gridSize * tileRows) / 2;
            }
            //scale it down again
            float tileScalingFactor2 = (1f - titleShadingHeight - bottomShadingHeight) * 4.7f / 5f;
            if ((float)(gridSize * tileRows) / GraphicsDevice.Viewport.Height >= tileScalingFactor2)
            {
                gridSize = (int)(graphics.GraphicsDevice.Viewport.Height * tileScalingFactor2) / tileRows;
                xOffset = (graphics.GraphicsDevice.Viewport.Width - gridSize * tileColumns) / 2;
                yOffset = (graphics.GraphicsDevice.Viewport.Height - gridSize * tileRows) / 2;
            }

            // Adds each new cell's steps to `remainingStepsInLevel`, which callers must zero
            // before calling.
            grid = new GridCell[tileRows, tileColumns];
            for (int i = 0; i < tileRows; i++)
            {
                for (int j = 0; j < tileColumns; j++)
                {
                    grid[i, j] = new GridCell(level[i, j]);
                    grid[i, j].DisplayRectangle = new Rectangle(xOffset + j * gridSize, yOffset + i * gridSize, gridSize, gridSize);
                    remainingStepsInLevel += grid[i, j].steps;
                }
            }
        }
    }
}
