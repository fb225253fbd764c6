using System;
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace PathToOblivion
{
    public partial class MainGame : Game
    {
        protected override void LoadContent()
        {
            // The sprite batch needs the graphics device, which is ready by the time LoadContent
            // runs.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            gameState = GameState.MainMenu;

            //Load Textures
            whiteOutline = Content.Load<Texture2D>("Sprites/button_whiteoutline");
            bracketsOutline = Content.Load<Texture2D>("Sprites/button_outline_brackets");
            horizontalOutline = Content.Load<Texture2D>("Sprites/button_outline_horizontal");
            selectLevelIcon = Content.Load<Texture2D>("Sprites/play_icon");

            achievementsIcon = Content.Load<Texture2D>("Sprites/award_icon");
            settingsIcon = Content.Load<Texture2D>("Sprites/settings_icon");
            randomLevelIcon = Content.Load<Texture2D>("Sprites/random_icon");

            lockIcon = Content.Load<Texture2D>("Sprites/icon_lock");

            pureWhiteTexture = Content.Load<Texture2D>("Sprites/White");
            blueCircle = Content.Load<Texture2D>("Sprites/tile_blue_shadow");
            player = Content.Load<Texture2D>("Sprites/happy");
            playerSadFace = Content.Load<Texture2D>("Sprites/sad");
            tile = Content.Load<Texture2D>("Sprites/tile_orange_shadow");
            tile2 = Content.Load<Texture2D>("Sprites/tile_lightred_shadow");
            tileTeleport = Content.Load<Texture2D>("Sprites/tile_turquoise_shadow");

            redBorder = Content.Load<Texture2D>("Sprites/Red Border");
            instructionsBoxTextureNoArrow = Content.Load<Texture2D>("Sprites/InfoBox");
            // The plain box is the starting texture; the arrow variants are swapped in elsewhere.
            instructionsBoxTexture = instructionsBoxTextureNoArrow;//no arrow by default
            arrowUp = Content.Load<Texture2D>("Sprites/arrow_up_white");
            arrowDown = Content.Load<Texture2D>("Sprites/arrow_down_white");
            arrowBack = Content.Load<Texture2D>("Sprites/arrow_back_clean");

            //Fonts
            headerFont = Content.Load<SpriteFont>("Fonts/200");
            font = Content.Load<SpriteFont>("Fonts/48");
            boldFont = Content.Load<SpriteFont>("Fonts/48-bold");

            //More Textures
            button = Content.Load<Texture2D>("Sprites/LightBlueButton");
            lightBlueTexture = Content.Load<Texture2D>("Sprites/LightBlueButton");
            lineTexture = Content.Load<Texture2D>("Sprites/Line");
            aquaTexture = Content.Load<Texture2D>("Sprites/AquaButton");
            orangeTexture = Content.Load<Texture2D>("Sprites/OrangeButton");
            redTexture = Content.Load<Texture2D>("Sprites/RedButton");
            yellowTexture = Content.Load<Texture2D>("Sprites/YellowButton");
            fireworksGreen = Content.Load<Texture2D>("Sprites/Fireworks Green");

            menuButtonTexture = Content.Load<Texture2D>("Sprites/home_icon");
            undoButtonTexture = Content.Load<Texture2D>("Sprites/undo_button");
            resetButtonTexture = Content.Load<Texture2D>("Sprites/reset_button");

            //Sliders
            sliderFilledTexture1 = Content.Load<Texture2D>("Sprites/slider_1");
            sliderFilledTexture2 = Content.Load<Texture2D>("Sprites/slider_2");
            sliderFilledTexture3 = Content.Load<Texture2D>("Sprites/slider_3");
            sliderFilledTexture4 = Content.Load<Texture2D>("Sprites/slider_4");
            sliderTexture1 = Content.Load<Texture2D>("Sprites/in_slider_1");
            sliderTexture2 = Content.Load<Texture2D>("Sprites/in_slider_2");
            sliderTexture3 = Content.Load<Texture2D>("Sprites/in_slider_3");
            sliderTexture4 = Content.Load<Texture2D>("Sprites/in_slide_4");

            // The three fireworks share one sheet but are kept as separate instances so each one
            // can animate on its own; they are sized to the viewport at load time.
            fireworks1 = new AnimatedSprite (fireworksGreen, 5, 1, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);
            fireworks2 = new AnimatedSprite (fireworksGreen, 5, 1, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);
            fireworks3 = new AnimatedSprite (fireworksGreen, 5, 1, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);

            //Sound Effects/Music
            tileSteppedOn = Content.Load<SoundEffect>("Audio/button1");
            song = Content.Load<Song>("Audio/Path to Oblivion V2");

            shadingColor = Color.Black;

            // The default volume is applied before the saved file is read, so it stays in force
            // when no "Music" file exists or it is empty.
            MediaPlayer.Volume = defaultMusicVolume;
            MediaPlayer.Play(song);
            // Repeat is set right after Play so the soundtrack loops for the whole session.
            MediaPlayer.IsRepeating = true;

            // The default shade is set first and is replaced only if a non-empty "Background" file
            // is found.
            backgroundColorByte = defaultBackgroundColorByte;

            // Load Data from last time
            using IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
            if (storage.FileExists("Music"))
            {
                IsolatedStorageFileStream filestream = null;
                try
                {
                    filestream = storage.OpenFile("Music", FileMode.Open);
                }
                catch (IsolatedStorageException)
                {
                    NotificationMessageBox("Error with loading/saving.\nPlease contact support@gamestudio.example.");
                }
                // The stream stays null when opening failed, so the defaults set earlier remain in
                // effect.
                if (filestream != null)
                {
                    // Only the first byte of the file is used; the rest of the 256-byte buffer is
                    // ignored.
                    byte[] buffer = new byte[256];
                    var bytes_read = filestream.Read(buffer, 0, 256);
                    if (bytes_read > 0)
                    {
                        musicVolumeByte = buffer[0];
                        // The stored byte maps 0..255 onto the player's 0.0..1.0 volume range; for
                        // example, a byte of 128 gives a volume of about 0.502.
                        MediaPlayer.Volume = musicVolumeByte / 255.0f;
                        // Any value at or below 0.05 (a byte of 12 or less) is snapped to exactly
                        // zero so a nearly empty slider is fully muted.
                        if (MediaPlayer.Volume <= 0.05f)
                        {
                            MediaPlayer.Volume = 0.0f;
                        }
                    }
                    filestream.Close();
                }
            }
            if (storage.FileExists("Background"))
            {
                IsolatedStorageFileStream filestream = null;
                try
                {
                    filestream = storage.OpenFile("Background", FileMode.Open);
                }
                catch (IsolatedStorageException)
                {
                    NotificationMessageBox("Error with loading/saving.\nPlease contact support@gamestudio.example.");
                }
                if (filestream != null)
                {
                    byte[] buffer = new byte[256];
                    var bytes_read = filestream.Read(buffer, 0, 256);
                    if (bytes_read > 0)
                    {
                        // The raw byte is kept as it is, with no scaling; its use as a shade
                        // happens elsewhere.
                        backgroundColorByte = buffer[0];
                    }
                    filestream.Close();
                }
            }
            if (storage.FileExists("RandomLevelScore"))
            {
                // The using block disposes of the reader, and with it the underlying storage
                // stream, even if parsing throws.
                using (StreamReader reader = new StreamReader(new IsolatedStorageFileStream("RandomLevelScore", FileMode.Open, storage)))
                {
                    String input = reader.ReadToEnd();
                    // An empty file counts as a score of zero; any other text must parse as an
                    // Int32, or Convert.ToInt32 throws a FormatException or OverflowException out
                    // of LoadContent.
                    if (input != null && input != "")
                    {
                        randomLevelTotalScore = Convert.ToInt32(input);
                    }
                    else
                    {
                        randomLevelTotalScore = 0;
                    }
                }//end of using (streamreader)
            }
            else
            {
                // A first run with no saved score starts the running total at zero.
                randomLevelTotalScore = 0;
            }//end of if file exists


        }//END OF METHOD Load Content

    }//END OF CLASS MainGame

}//END OF NAMESPACE
