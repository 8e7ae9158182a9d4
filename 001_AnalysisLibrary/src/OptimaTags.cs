/*
 * Holds six integer tags named Cap, Top, Std, Q5, Q3 and Half, set together by the constructor.
 */
using System;

namespace AnalysisLibrary
{
    public class OptimaTags
    {
        public int Cap { get; set; }

        public int Top { get; set; }

        public int Std { get; set; }

        public int Q5 { get; set; }

        public int Q3 { get; set; }

        public int Half { get; set; }

        public OptimaTags(int cap, int top, int std, int q5, int q3, int half )
        {
            Cap = cap;
            Top = top;
            Std = std;
            Q5 = q5;
            Q3 = q3;
            Half = half;
        }

        /// <summary>
        /// Every tag starts at -1 here, so -1 marks a tag that has not been given a value.
        /// </summary>
        public OptimaTags()
        {
            Cap = -1;
            Top = -1;
            Std = -1;
            Q5 = -1;
            Q3 = -1;
            Half = -1;
        }


    }
}
