namespace TallyConsoleApplication
{
    /// <summary>
    /// Scanner state for splitting a string into runs of digits and runs of non-digits.
    /// </summary>
    enum CharacterType
    {
        NONE,
        ALPHA,
        NUMERIC
    }

    public class TokenSort
    {
        /// <summary>
        /// Given an alpha-numeric string, return substring that represents only the token at the specified index.
        /// Example:  Given string:  ABC5678Q901234555X where index=3, the return value is '901234555' as this substring is at offset 3
        /// </summary>
        /// <param name="s"></param>
        /// <param name="tokenIdx"></param>
        /// <returns></returns>
        static string GetTokenAtIndex(string s, int tokenIdx)
        {
            // idx counts the group being read, starting at -1 so the first character makes it 0.
            CharacterType state = CharacterType.NONE;
            int idx = -1;
            string tok = "";
            for (int i = 0; i < s.Length; i++)
            {
                if (state == CharacterType.NONE)
                {
                    if (s[i] >= '0' && s[i] <= '9')
                        state = CharacterType.NUMERIC;
                    else
                        state = CharacterType.ALPHA;
                    idx++;
                    // The first character is always appended, even when tokenIdx is not 0; the
                    // return at the end discards tok in that case because idx will not match.
                    tok += s[i];
                }
                else if (s[i] >= '0' && s[i] <= '9')
                {
                    if (state == CharacterType.ALPHA)
                    {
                        state = CharacterType.NUMERIC;
                        idx++;
                        // tok is only reset when the new group is the requested one, so earlier
                        // groups may accumulate in tok but are never returned.
                        if(idx == tokenIdx)
                            tok = s[i] + "";
                    }
                    else
                        tok += s[i];
                }
                else
                {
                    switch (state)
                    {
                        case CharacterType.NUMERIC:
                            state = CharacterType.ALPHA;
                            idx++;
                            if(idx == tokenIdx)
                                tok = s[i] + "";
                            break;

                        default:
                            tok += s[i];
                            break;
                    }
                }

                // Stops as soon as the scan passes the requested group; the character that opened
                // the next group is then also in tok.
                if (idx > tokenIdx)
                {
                    return tok;
                }
            }

            // An empty string or an index past the last group yields "", which the comparers treat
            // as end of string.
            if (idx == tokenIdx)
                return tok;
            else            
                return "";
        }

        /// <summary>
        /// This function returns the number of tokens in an alpha-numeric string.
        /// Example:  Given string:  'ABC2101Q99T901054X' the return value is 7 because there are 7 groupings of numbers and/or characters.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        static int GetTokenCount(string s)
        {
            CharacterType state = CharacterType.NONE;
            // Counts group boundaries, e.g. "CH12A" gives 3 and "" gives 0. Only ASCII 0-9 count
            // as digits here.
            int idx = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] >= '0' && s[i] <= '9')
                {
                    if(state == CharacterType.ALPHA || state == CharacterType.NONE)
                    {
                        state = CharacterType.NUMERIC;
                        idx++;
                    }
                    continue;
                }
                if( state == CharacterType.NUMERIC || state == CharacterType.NONE)
                {
                    state = CharacterType.ALPHA;
                    idx++;
                }
            }
            return idx;
        }

        /// <summary>
        /// Compares two digit groups by numeric value without converting them, so groups of any
        /// length (and digits of any script) never throw: leading zeros are skipped, then the
        /// longer number is larger, then the digits decide.
        /// </summary>
        static int CompareDigitGroups(string lhs, string rhs)
        {
            string l = lhs.TrimStart('0');
            string r = rhs.TrimStart('0');
            if (l.Length != r.Length)
                return l.Length < r.Length ? -1 : 1;
            int c = string.CompareOrdinal(l, r);
            return c < 0 ? -1 : (c > 0 ? 1 : 0);
        }

        /// <summary>
        /// Main sort entry point.
        /// 
        /// Config.TableSortMethod controls how the actual string matching is done.
        /// 
        /// A "token group" is a substring with all numeric or all non-numeric characters, so a string is a
        /// sequence of alternating token groups, e.g. "CH12A" is ["CH", "12", "A"]. Groups are compared in order:
        /// numeric groups by their number value, other groups case-insensitively, and a numeric group sorts
        /// before a non-numeric one. A string that runs out of groups sorts first, e.g. "CH1" before "CH1A",
        /// and "CH1" sorts before "CH10".
        /// 
        /// With the TSM_TOKEN_GROUP method, groups of equal value but different length sort the shorter one first.
        /// 
        /// With the TSM_TOKEN_SEQUENCE method, once a group matches, the string with fewer token groups overall
        /// sorts first, then the shorter group.
        /// </summary>
        /// <param name="lhsValue"></param>
        /// <param name="rhsValue"></param>
        /// <returns></returns>
        public static int Compare(object lhsValue, object rhsValue)
        {
            if (Config.TableSortMethod == TSM.TSM_TOKEN_GROUP)
            {
                return TokenSortCoreByOrderedGroup(lhsValue, rhsValue);
            }
            return TokenSortCoreByOrderedSequence(lhsValue, rhsValue);
        }

        public static int TokenSortCoreByOrderedGroup(object lhsValue, object rhsValue)
        {
            // If either value is null the two compare equal.
            if (lhsValue != null && rhsValue != null)
            {
                string lhsToken, rhsToken;
                int idx = 0;
                int result;
                while(true)
                {
                    // Each group re-scans both strings from the start, so comparing two strings of
                    // n groups costs about n squared character steps.
                    lhsToken = GetTokenAtIndex(lhsValue.ToString(), idx);
                    rhsToken = GetTokenAtIndex(rhsValue.ToString(), idx);

                    //Handle end of string conditions
                    if (string.IsNullOrEmpty(lhsToken))
                    {
                        if (string.IsNullOrEmpty(rhsToken))
                            return 0;
                        else    //LHS string is shorter than RHS
                            return -1;
                    }
                    if (string.IsNullOrEmpty(rhsToken))
                    {
                        return 1;
                    }

                    result = 0;
                    if (char.IsDigit(lhsToken[0]))
                    {
                        if (char.IsDigit(rhsToken[0]))
                        {
                            result = CompareDigitGroups(lhsToken, rhsToken);
                        }
                        else
                            result = -1;
                    }
                    else if (char.IsDigit(rhsToken[0]))
                    {
                        result = 1;
                    }
                    else
                    {
                        // Case-insensitive comparison under the current culture.
                        result = string.Compare(lhsToken, rhsToken, true);
                    }

                    if(result != 0)
                    {
                        return result;
                    }

                    //Tokens of equal value but different length, e.g. "CH007" and "CH7",
                    //sort the shorter token first.
                    if (lhsToken.Length < rhsToken.Length)
                        return -1;
                    if (lhsToken.Length > rhsToken.Length)
                        return 1;

                    // Groups equal in value and length; move to the next group, so "CH7A" and
                    // "CH7B" are decided by the "A"/"B" group.
                    idx++;
                }
                
            }
            return 0;
        }

        /// <summary>
        /// This token matching method moves a token match through the number of tokens in the strings.
        /// </summary>
        /// <param name="lhsValue"></param>
        /// <param name="rhsValue"></param>
        /// <returns></returns>
        public static int TokenSortCoreByOrderedSequence(object lhsValue, object rhsValue)
        {
            if (lhsValue != null && rhsValue != null)
            {
                string lhsToken, rhsToken;
                int idx = 0;
                int result;
                int lhsTokenMax;
                int rhsTokenMax;

                while (true)
                {
                    lhsToken = GetTokenAtIndex(lhsValue.ToString(), idx);
                    rhsToken = GetTokenAtIndex(rhsValue.ToString(), idx);

                    // Group counts are recomputed on every pass of the loop although the strings
                    // do not change.
                    lhsTokenMax = GetTokenCount(lhsValue.ToString());
                    rhsTokenMax = GetTokenCount(rhsValue.ToString());


                    //Handle end of string conditions
                    if (string.IsNullOrEmpty(lhsToken))
                    {
                        if (string.IsNullOrEmpty(rhsToken))
                            return 0;
                        else    //LHS string is shorter than RHS
                            return -1;
                    }
                    if (string.IsNullOrEmpty(rhsToken))
                    {
                        return 1;
                    }

                    result = 0;
                    if (char.IsDigit(lhsToken[0]))
                    {
                        if (char.IsDigit(rhsToken[0]))
                        {
                            result = CompareDigitGroups(lhsToken, rhsToken);
                        }
                        else
                            result = -1;
                    }
                    else if (char.IsDigit(rhsToken[0]))
                    {
                        result = 1;
                    }
                    else
                    {
                        result = string.Compare(lhsToken, rhsToken, true);
                    }

                    if (result != 0)
                    {
                        return result;
                    }

                    
                    //Determine return values when the strings match but the number of token counts do not match
                    if (lhsTokenMax < rhsTokenMax)
                        return -1;
                    if (lhsTokenMax > rhsTokenMax)
                        return 1;
                    
                    //Determine return values when the strings match but the number of characters in the token group is different
                    if (lhsToken.Length < rhsToken.Length)
                        return -1;
                    if (lhsToken.Length > rhsToken.Length)
                        return 1;
                    idx++;
                }
            }
            return 0;
        }
    }
}
