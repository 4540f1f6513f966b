/*
 * Groups the enums shared across the game as nested types of Enumerators. Each member takes its
 * value from 0 in declaration order, so Level runs from CAR_1 = 0 to CAR_12 = 11.
 */
namespace DraleNor
{
    public class Enumerators
    {
        /// <summary>
        /// Repair stages. ClickPoint passes First to the quest manager when a tool is picked up,
        /// dropped and brought home.
        /// </summary>
        public enum StateRepair
        {
            START,
            First,
            Second,
            Third,
            Finish
        }

        public enum Level
        {
            CAR_1,
            CAR_2,
            CAR_3,
            CAR_4,
            CAR_5,
            CAR_6,
            CAR_7,
            CAR_8,
            CAR_9,
            CAR_10,
            CAR_11,
            CAR_12
        }

        public enum TypeGame
        {
            NONE
        }
        /// <summary>
        /// UiManager maps each state that has a page to the Page of the same name, and LOADER to
        /// LOADING_PAGE. NONE and ERORR keep the current page.
        /// </summary>
        public enum AppState
        {
            NONE,
            LOADER,
            MAIN,
            CHOOSE_CAR,
            START,
            GAME,
            FINISH,
            ERORR
        }

        public enum Page
        {
            NONE,
            LOADING_PAGE,
            MAIN_MENU_PAGE,
            CHOOSE_CAR_PAGE,
            START_PAGE,
            GAME_PAGE,
            FINISH_PAGE
        }

        /// <summary>
        /// UiManager registers COLORS, STICKER, SUBSTITITION_DISC, FINISH_POPUP, DISPLAY_SCAN_POPUP
        /// and GAS_POPUP. NONE, BANNER_POPUP and PSI_POPUP have no element, so looking them up
        /// throws KeyNotFoundException.
        /// </summary>
        public enum Popup
        {
            NONE,
            BANNER_POPUP,
            COLORS,
            STICKER,
            SUBSTITITION_DISC,
            FINISH_POPUP,
            PSI_POPUP,
            DISPLAY_SCAN_POPUP,
            GAS_POPUP
        }

        public enum SoundCode
        {
            BACKGROUND_1,
            CLICK_1,
            CLICK_2,
            CRASH_CAR,
            BUTTON_NEXT,
            FUFU_1,
            FUFU_2,
            SELECT_CAR,
            FIXED_CRASH_1,
            GET_TOOL,
            USE_MOLOTOK,
            USE_GPL,
            USE_RAG,
            USE_WRENCH,
            USE_SPRAY_WITH_OIL,
            USE_METAL_BRUSH,
            USE_PAINTING,
            USE_PAINT_STICKERS,
            USE_SUBSTITUTION,
            USE_TOOL_PUMP,
            USE_TOOL_GAS,
            USE_WIRE,
            COMPLICT_WIRE,
            NONE
        }

        /// <summary>
        /// Unity stores a serialized enum field such as ClickPoint.Tool as its number, so
        /// reordering these members changes which tool each saved object holds. NONE is passed to
        /// SelectingTool to mean that no tool is selected.
        /// </summary>
        public enum Tools
        {
            MOLOTOK,
            RAG,
            GPL,
            GAS,
            NONE
        }
        public enum ToolsSecond
        {
            WRENCH,
            SPRAY_WITH_OIL,
            METAL_BRUSH,
            WIRE,
            NONE
        }

        public enum Wire
        {
            NONE,
            RED,
            GREEN,
            BLUE
        }
        
        public enum ToolsThird
        {
            PAINTING,
            PAINT_STICKERS,
            SUBSTITUTION,
            NONE
        }

        public enum Colors
        {
            COLOR_1,
            COLOR_2,
            COLOR_3,
            COLOR_4,
            COLOR_5,
            COLOR_6,
            COLOR_7,
            COLOR_8,
            COLOR_9,
            COLOR_10,
            COLOR_11,
            COLOR_12
        }

        public enum Disc
        {
            DISC_1,
            DISC_2,
            DISC_3,
            DISC_4,
            DISC_5,
            DISC_6,
            DISC_7,
            DISC_8,
            DISC_9,
            DISC_10
        }

        public enum Stiker
        {
            NONE,
            STIKER_1,
            STIKER_2,
            STIKER_3,
            STIKER_4,
            STIKER_5,
            STIKER_6,
            STIKER_7,
            STIKER_8,
            STIKER_9,
            STIKER_10,
        }

        public enum AnimationCar
        {
            NONE,
            IDLE,
            START,
            FINISH
        }

        /// <summary>
        /// Keys of saved data. No line names a member, so values are taken by number.
        /// </summary>
        public enum SaveData
        {
        }

    }
}
