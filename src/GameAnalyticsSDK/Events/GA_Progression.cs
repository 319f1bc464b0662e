namespace GameAnalyticsSDK.Events
{
    using System.Collections.Generic;

    using GameAnalyticsSDK.Wrapper;

    public static class GA_Progression
    {
        #region Create new event
        /// <summary>
        /// Each overload fills the progression levels in order: 01, then 02, then 03. Unused levels
        /// pass as null, and no overload sets a later level while skipping an earlier one.
        /// </summary>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, null, null, null, fields);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, progression02, null, null, fields);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, progression02, progression03, null, fields);
        }

        /// <summary>
        /// Overloads that take an int score pass it as a nullable, which selects the scored wrapper
        /// call in CreateEvent.
        /// </summary>
        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, int score, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, null, null, score, fields);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, progression02, null, score, fields);
        }

        public static void NewEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score, IDictionary<string, object> fields)
        {
            CreateEvent(progressionStatus, progression01, progression02, progression03, score, fields);
        }

        /**progressionStatus1(int): It is an enum that takes 3 values
         * Undefined = 0,
         * Start = 1,
         * Complete = 2,
         * Fail = 3,
         */

        /**progression2(string): This could be used as the level world.*/

        /**progression3(string): This could be used as the level number.*/

        /**score(int): Score of the user on progression completion*/

        /**fields(IDictionary<string, object>): Dictionary containing custom fields. e.g:
            IDictionary<string, object> fields = new Dictionary<string, object>();
            fields.Add("field1", "twenty");
            fields.Add("field2", 12.3);
         * Types accepted in this dictionary are float, double, and string.
         **/

        private static void CreateEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int? score, IDictionary<string, object> fields)
        {
            // Whether a score is present, not its value, picks the call: a score of 0 is still
            // sent as a score, while overloads without one use the plain progression event. fields
            // goes to the wrapper unchanged in both branches.
            if (score.HasValue)
            {
                GA_Wrapper.AddProgressionEventWithScore(progressionStatus, progression01, progression02, progression03, score.Value, fields);
            }
            else
            {
                GA_Wrapper.AddProgressionEvent(progressionStatus, progression01, progression02, progression03, fields);
            }
        }
        #endregion
    }
}
