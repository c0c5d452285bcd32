/*
 * Treats a response status as success only when its integer value is positive; zero and negative
 * values count as failures.
 */
using GooglePlayGames.OurUtils;
using UnityEngine;
using GooglePlayGames.Proto;

namespace GooglePlayGames.BasicApi {
    public class CommonTypesUtil {

        public CommonTypesUtil() {
        }

        public static bool StatusIsSuccess(ResponseStatus status) {
            return ((int)status) > 0;
        }
    }
}
