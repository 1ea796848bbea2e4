/*
 * Parses tab-separated text into rows of string arrays and reads cells as strings, ints or floats.
 * Any row or column out of range returns the caller's default. Text can be loaded in two ways. The
 * text constructor loads all rows at once. The empty constructor pairs with processOneLine to read
 * line by line. The processOneLineEx overloads keep only the latest record, always at row 0, so a
 * caller can read a stream one record at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace ClientCore
{
    public class TabFile
    {

        /// <summary>
        /// The first line is treated as a header and skipped, and lines without a tab are dropped.
        /// Example: "id\tname\n1\tchair\n2" gives one row, {"1","chair"}, at index 0.
        /// </summary>
        public TabFile(string txt)
        {
            StringReader reader = new StringReader(txt);
            mRows = new List<string[]>();
            string str = null;
            bool firstLine = true;
            while ((str = reader.ReadLine()) != null)
            {
                if (firstLine == true)
                {
                    firstLine = false;
                    continue;
                }

                if (str.Contains("\t"))
                {
                    string[] cols = str.Split('\t');
                    mRows.Add(cols);
                }
            }
        }

        public TabFile()
        {
            mRows = new List<string[]>();
        }

        /// <summary>
        /// Returns false only at end of input. An empty line is consumed without adding a row but
        /// still returns true, so a loop keeps reading.
        /// </summary>
        public bool processOneLine(StringReader reader)
        {
            string str = null;
            if ((str = reader.ReadLine()) != null)
            {
                if (str.Length > 0)
                {
                    string[] cols = str.Split('\t');
                    mRows.Add(cols);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Row 0 is overwritten by each non-empty line, so only the latest line is kept.
        /// </summary>
        public bool processOneLineEx(StringReader reader)
        {
            string str = null;
            if ((str = reader.ReadLine()) != null)
            {
                if (str.Length > 0)
                {
                    string[] cols = str.Split('\t');
                    if (mRows.Count <= 0)
                    {
                        mRows.Add(cols);
                    }
                    else
                    {
                        mRows[0] = cols;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The record is an Int32 column count, then for each column an Int32 byte length and that
        /// many UTF-8 bytes. A later record is written into row 0's existing array when its count
        /// matches that array's length, and otherwise replaces it with a new array of that count.
        /// The end of the stream throws, which is caught, and the method returns false.
        /// </summary>
        public bool processOneLineEx(BinaryReader reader)
        {
            try
            {
                int colCount = reader.ReadInt32();
                string[] cols = null;
                if (mRows.Count <= 0)
                {
                    cols = new string[colCount];
                    mRows.Add(cols);
                }
                else
                {
                    cols = mRows[0];
                    if (cols.Length != colCount)
                    {
                        cols = new string[colCount];
                        mRows[0] = cols;
                    }
                }
                for (int i = 0; i < colCount; ++i)
                {
                    int strLen = reader.ReadInt32();
                    byte[] tmp = reader.ReadBytes(strLen);
                    cols[i] = Encoding.UTF8.GetString(tmp);
                }
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Row 0 is the first stored row, so with the text constructor it is the first line after
        /// the header.
        /// </summary>
        public string getString(int row, int col, string defaultValue)
        {
            if (row >= 0 && row < mRows.Count)
            {
                string[] cols = mRows[row];
                if (col >= 0 && col < cols.Length)
                {
                    return cols[col];
                }
            }
            return defaultValue;
        }
        public int getInteger(int row, int col, int defaultValue)
        {
            if (row >= 0 && row < mRows.Count)
            {
                string[] cols = mRows[row];
                if (col >= 0 && col < cols.Length)
                {
                    int result = 0;
                    // Unparsable text such as "12a" returns the default.
                    if (Int32.TryParse(cols[col], out result))
                    {
                        return result;
                    }
                }
            }
            return defaultValue;
        }
        public float getFloat(int row, int col, float defaultValue)
        {
            if (row >= 0 && row < mRows.Count)
            {
                string[] cols = mRows[row];
                if (col >= 0 && col < cols.Length)
                {
                    float fResult = 0;
                    // TryParse uses the current culture, so a decimal separator the culture does
                    // not use makes this return the default.
                    if (Single.TryParse(cols[col], out fResult))
                    {
                        return fResult;
                    }
                }
            }
            return defaultValue;
        }

        public Int32 RowNum
        {
            get
            {
                return mRows.Count;
            }
        }

        List<string[]> mRows;
    }


}
