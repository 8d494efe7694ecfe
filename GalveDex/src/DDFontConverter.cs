/*
 * Converts text between Unicode and a device character set through pairs of lookup tables, one
 * pair per subset (0 western, 1 Cyrillic, 2 Greek, 3 Japanese). The constructor fills the tables
 * once, according to the chosen font type. UnicodeToDigidevice and GetDDMapPosition read the
 * forward tables. DigideviceToUnicode reads the reverse tables, which hold only the pairs that can
 * be undone. For type 4 and FBUS the entries are written out by hand; for IsobusVT3 and type 5
 * they come from decoding each byte from 32 to 255 through three single-byte code pages, and a
 * subset with no entries leaves text unchanged.
 */
using System;
using System.Text;

namespace GalveDex
{
    public class DDFontConverter
    {

        /// <summary>
        /// Selects which tables CreaTabellaFont fills; the numeric values of the members are not
        /// read by this class.
        /// </summary>
        public enum TipiFont
        {
            DigiDeviceType04 = 0,
            /// <summary>
            /// No case in CreaTabellaFont handles this value, so all eight tables stay empty: both
            /// conversions return the text unchanged and GetDDMapPosition returns 0 for every
            /// character.
            /// </summary>
            DigiDeviceJapan = 1,
            FBUS_EUROPA=2,
            IsobusVT3 = 3,
            DigiDeviceType05 = 4
        }

        /// <summary>
        /// In both tables of each pair the key is the Unicode character and the value is the device
        /// character; the DD-to-Unicode table keeps that orientation and DigideviceToUnicode swaps
        /// them on use. This unsuffixed pair serves subset 0 and any subset other than 1, 2 or 3.
        /// </summary>
        private System.Collections.Hashtable tabUnicodeToDD;
        private System.Collections.Hashtable tabDDToUnicode;

        /// <summary>
        /// Subset 1 pair, filled with Cyrillic mappings.
        /// </summary>
        private System.Collections.Hashtable tabUnicodeToDD1;
        private System.Collections.Hashtable tabDDToUnicode1;

        /// <summary>
        /// Subset 2 pair, filled with Greek mappings.
        /// </summary>
        private System.Collections.Hashtable tabUnicodeToDD2;
        private System.Collections.Hashtable tabDDToUnicode2;

        /// <summary>
        /// Subset 3 pair, filled only for type 4 with Japanese mappings.
        /// </summary>
        private System.Collections.Hashtable tabUnicodeToDD3;
        private System.Collections.Hashtable tabDDToUnicode3;


        /// <summary>
        /// Read only by CreaTabellaFont, which runs once from the constructor, so the tables always
        /// reflect the type given at construction.
        /// </summary>
        private TipiFont tipoFont;

        int debugRusso = 0;


        public DDFontConverter()
        {
            // Without an argument the hand-written type 4 tables are built.
            tipoFont = TipiFont.DigiDeviceType04;
            CreaTabellaFont();
        }

        public DDFontConverter(TipiFont _tipo)
        {
            tipoFont = _tipo;
            CreaTabellaFont();
        }


        /// <summary>
        /// Crea le tabelle di conversione caratteri WIndows->DIgiDevice e DigiDevice->Windows
        /// </summary>
        /// 
        private void CreaTabellaFont()
        {

            // Every table is created empty before the switch, so font types that fill only some of
            // them leave the rest empty rather than null, and the public methods can enumerate any
            // of them.
            tabUnicodeToDD = new System.Collections.Hashtable();
            tabUnicodeToDD.Clear();
            tabDDToUnicode = new System.Collections.Hashtable();
            tabDDToUnicode.Clear();

            tabUnicodeToDD1 = new System.Collections.Hashtable();
            tabUnicodeToDD1.Clear();
            tabDDToUnicode1 = new System.Collections.Hashtable();
            tabDDToUnicode1.Clear();

            tabUnicodeToDD2 = new System.Collections.Hashtable();
            tabUnicodeToDD2.Clear();
            tabDDToUnicode2 = new System.Collections.Hashtable();
            tabDDToUnicode2.Clear();

            tabUnicodeToDD3 = new System.Collections.Hashtable();
            tabUnicodeToDD3.Clear();
            tabDDToUnicode3 = new System.Collections.Hashtable();
            tabDDToUnicode3.Clear();

            System.Collections.IDictionaryEnumerator en;
            int ct;
            switch (tipoFont)
            {
                #region Font DigiDevice tipo 4

                case TipiFont.DigiDeviceType04:

                    // Polish letters mapped to device characters; these are the only pairs in
                    // subset 0 that DigideviceToUnicode can undo.
                    tabUnicodeToDD.Add('Ł', '†');
                    tabUnicodeToDD.Add('ł', '‡');

                    tabUnicodeToDD.Add('ę', '…');
                    tabUnicodeToDD.Add('ś', '‹');
                    tabUnicodeToDD.Add('ć', 'ƒ');
                    tabUnicodeToDD.Add('ą', '\x0081');
                    tabUnicodeToDD.Add('ń', '‰');
                    tabUnicodeToDD.Add('Ź', 'Œ');
                    tabUnicodeToDD.Add('ź', '\x008D');
                    tabUnicodeToDD.Add('Ż', 'Ž');
                    tabUnicodeToDD.Add('ż', '\x008F');
                    tabUnicodeToDD.Add('Ś', 'Š');

                    tabUnicodeToDD.Add('Ą', '€');
                    tabUnicodeToDD.Add('Ć', '‚');

                    tabDDToUnicode.Clear();
                    // Copies the pairs added so far into the reverse table before the fallbacks
                    // below are added, because a reverse entry such as Š -> S would make
                    // DigideviceToUnicode turn every plain 'S' in device text into 'Š'.
                    en = tabUnicodeToDD.GetEnumerator();
                    while (en.MoveNext())
                        tabDDToUnicode.Add((char)en.Key, (char)en.Value);



                    // Aggiunta alla tabella di conversione i valori UNICODE->DigiDevice



                    tabUnicodeToDD.Add('Š', 'S');
                    // Letters without a device glyph are reduced to the closest ASCII letter;
                    // these stay one way, so "Č" goes out as "C" and comes back as "C".
                    tabUnicodeToDD.Add('š', 's');
                    tabUnicodeToDD.Add('Ž', 'Z');
                    tabUnicodeToDD.Add('ž', 'z');

                    tabUnicodeToDD.Add('Č', 'C');
                    tabUnicodeToDD.Add('č', 'c');
                    tabUnicodeToDD.Add('đ', 'd');
                    tabUnicodeToDD.Add('ű', 'u');
                    tabUnicodeToDD.Add('ő', 'o');

                    tabUnicodeToDD.Add('ğ', 'g');
                    tabUnicodeToDD.Add('ş', 's');
                    tabUnicodeToDD.Add('İ', 'I');
                    tabUnicodeToDD.Add('ı', 'i');
                    tabUnicodeToDD.Add('Ş', 'S');
                    tabUnicodeToDD.Add('’', '`');
                    tabUnicodeToDD.Add('Ğ', 'G');
                    tabUnicodeToDD.Add('ů', 'u');
                    tabUnicodeToDD.Add('ě', 'e');
                    tabUnicodeToDD.Add('ř', 'r');
                    tabUnicodeToDD.Add('Ř', 'R');
                    tabUnicodeToDD.Add('ť', 't');
                    tabUnicodeToDD.Add('Ť', 'T');
                    tabUnicodeToDD.Add('ș', 's');
                    tabUnicodeToDD.Add('ț', 't');
                    tabUnicodeToDD.Add('ă', 'a');
                    tabUnicodeToDD.Add('ţ', 't');

                    #region MAPPA RUSSO BULGARO

                    // Cyrillic letters without a Latin look-alike get their own device characters.
                    tabUnicodeToDD1.Add('Б', '\x00A0');
                    tabUnicodeToDD1.Add('Г', '¡');
                    tabUnicodeToDD1.Add('Ё', '¢');
                    tabUnicodeToDD1.Add('Ж', '£');
                    tabUnicodeToDD1.Add('З', '¤');
                    tabUnicodeToDD1.Add('И', '¥');
                    tabUnicodeToDD1.Add('Й', '¦');
                    tabUnicodeToDD1.Add('Л', '§');
                    tabUnicodeToDD1.Add('П', '¨');
                    tabUnicodeToDD1.Add('У', '©');
                    tabUnicodeToDD1.Add('Ф', 'ª');
                    tabUnicodeToDD1.Add('Ч', '«');
                    tabUnicodeToDD1.Add('Ш', '¬');
                    tabUnicodeToDD1.Add('Ъ', '\x00AD');
                    tabUnicodeToDD1.Add('Ы', '®');
                    tabUnicodeToDD1.Add('Э', '¯');
                    tabUnicodeToDD1.Add('Ю', '°');
                    tabUnicodeToDD1.Add('Я', '±');
                    tabUnicodeToDD1.Add('б', '²');
                    tabUnicodeToDD1.Add('в', '³');
                    tabUnicodeToDD1.Add('г', '´');
                    tabUnicodeToDD1.Add('ё', 'µ');
                    tabUnicodeToDD1.Add('ж', '¶');
                    tabUnicodeToDD1.Add('з', '·');
                    tabUnicodeToDD1.Add('и', '¸');
                    tabUnicodeToDD1.Add('й', '¹');
                    tabUnicodeToDD1.Add('к', 'º');
                    tabUnicodeToDD1.Add('л', '»');
                    tabUnicodeToDD1.Add('м', '¼');
                    tabUnicodeToDD1.Add('н', '½');
                    tabUnicodeToDD1.Add('п', '¾');
                    tabUnicodeToDD1.Add('т', '¿');
                    tabUnicodeToDD1.Add('ч', 'À');
                    tabUnicodeToDD1.Add('ш', 'Á');
                    tabUnicodeToDD1.Add('ъ', 'Â');
                    tabUnicodeToDD1.Add('ы', 'Ã');
                    tabUnicodeToDD1.Add('ь', 'Ä');
                    tabUnicodeToDD1.Add('э', 'Å');
                    tabUnicodeToDD1.Add('ю', 'Æ');
                    tabUnicodeToDD1.Add('я', 'Ç');
                    tabUnicodeToDD1.Add('Д', 'à');
                    tabUnicodeToDD1.Add('Ц', 'á');
                    tabUnicodeToDD1.Add('Щ', 'â');
                    tabUnicodeToDD1.Add('д', 'ã');
                    tabUnicodeToDD1.Add('ф', 'ä');
                    tabUnicodeToDD1.Add('ц', 'å');
                    tabUnicodeToDD1.Add('щ', 'æ');

                    // rimetto le altre stampabili 

                    tabDDToUnicode1.Clear();
                    // As for subset 0, only the Cyrillic letters above are copied to the reverse
                    // table, before the look-alike fallbacks are added.
                    en = tabUnicodeToDD1.GetEnumerator();
                    while (en.MoveNext())
                        tabDDToUnicode1.Add((char)en.Key, (char)en.Value);



                    // Cyrillic letters whose glyphs match Latin ones are sent as those Latin
                    // letters, so "Р" becomes "P" and converting back leaves "P".
                    tabUnicodeToDD1.Add('р', 'p');
                    tabUnicodeToDD1.Add('о', 'o');
                    tabUnicodeToDD1.Add('с', 'c');
                    tabUnicodeToDD1.Add('е', 'e');
                    tabUnicodeToDD1.Add('а', 'a');
                    tabUnicodeToDD1.Add('у', 'y');
                    tabUnicodeToDD1.Add('О', 'O');
                    tabUnicodeToDD1.Add('Р', 'P');
                    tabUnicodeToDD1.Add('К', 'K');
                    tabUnicodeToDD1.Add('Н', 'H');
                    tabUnicodeToDD1.Add('С', 'C');
                    tabUnicodeToDD1.Add('А', 'A');
                    tabUnicodeToDD1.Add('В', 'B');
                    tabUnicodeToDD1.Add('х', 'x');
                    // The identity entry changes no text, but it makes GetDDMapPosition return 176
                    // for '°' under subset 1 instead of 0.
                    tabUnicodeToDD1.Add('°', '°');
                    tabUnicodeToDD1.Add('Е', 'E');
                    tabUnicodeToDD1.Add('М', 'M');
                    tabUnicodeToDD1.Add('Х', 'X');
                    tabUnicodeToDD1.Add('Т', 'T');
                    // è rimasta da 0xB0 in poi la mappatura iso-8859-1


                    //rimetto le rimanenti (polacco)
                    tabUnicodeToDD1.Add('Š', 'S');
                    // Each call reads one table only, so these Latin letters are repeated here to
                    // be reduced to ASCII under subset 1 as they are under subset 0.
                    tabUnicodeToDD1.Add('š', 's');
                    tabUnicodeToDD1.Add('Ž', 'Z');
                    tabUnicodeToDD1.Add('ž', 'z');

                    tabUnicodeToDD1.Add('Č', 'C');
                    tabUnicodeToDD1.Add('č', 'c');
                    tabUnicodeToDD1.Add('đ', 'd');
                    tabUnicodeToDD1.Add('Ł', 'L');
                    tabUnicodeToDD1.Add('ű', 'u');
                    tabUnicodeToDD1.Add('ő', 'o');
                    // The capital soft sign shares the device character of 'ь'; being added after
                    // the copy, it leaves the reverse table turning 'Ä' into lowercase 'ь'.
                    tabUnicodeToDD1.Add('Ь', 'Ä');
                    #endregion

                    #region MAPPA GRECO

                    // The 24 capitals take consecutive codes 192 to 215, so 'Α' gets 192 and 'Ω'
                    // 215; the count must stay 24 for the lowercase block to start on a free code.
                    ct = 192;   // Dalle lettere maiuscole


                    tabUnicodeToDD2.Add('Α', (char)ct++);
                    tabUnicodeToDD2.Add('Β', (char)ct++);
                    tabUnicodeToDD2.Add('Γ', (char)ct++);
                    tabUnicodeToDD2.Add('Δ', (char)ct++);
                    tabUnicodeToDD2.Add('Ε', (char)ct++);
                    tabUnicodeToDD2.Add('Ζ', (char)ct++);
                    tabUnicodeToDD2.Add('Η', (char)ct++);
                    tabUnicodeToDD2.Add('Θ', (char)ct++);
                    tabUnicodeToDD2.Add('Ι', (char)ct++);
                    tabUnicodeToDD2.Add('Κ', (char)ct++);
                    tabUnicodeToDD2.Add('Λ', (char)ct++);
                    tabUnicodeToDD2.Add('Μ', (char)ct++);
                    tabUnicodeToDD2.Add('Ν', (char)ct++);
                    tabUnicodeToDD2.Add('Ξ', (char)ct++);
                    tabUnicodeToDD2.Add('Ο', (char)ct++);
                    tabUnicodeToDD2.Add('Π', (char)ct++);
                    tabUnicodeToDD2.Add('Ρ', (char)ct++);
                    tabUnicodeToDD2.Add('Σ', (char)ct++);
                    tabUnicodeToDD2.Add('Τ', (char)ct++);
                    tabUnicodeToDD2.Add('Υ', (char)ct++);
                    tabUnicodeToDD2.Add('Φ', (char)ct++);
                    tabUnicodeToDD2.Add('Χ', (char)ct++);
                    tabUnicodeToDD2.Add('Ψ', (char)ct++);
                    tabUnicodeToDD2.Add('Ω', (char)ct++);


                    // Lowercase letters take 216 to 239, so 'α' gets 216 and 'ω' 239.
                    ct = 216;   // Dalle lettere minuscole

                    tabUnicodeToDD2.Add('α', (char)ct++);
                    tabUnicodeToDD2.Add('β', (char)ct++);
                    tabUnicodeToDD2.Add('γ', (char)ct++);
                    tabUnicodeToDD2.Add('δ', (char)ct++);
                    tabUnicodeToDD2.Add('ε', (char)ct++);
                    tabUnicodeToDD2.Add('ζ', (char)ct++);
                    tabUnicodeToDD2.Add('η', (char)ct++);
                    tabUnicodeToDD2.Add('θ', (char)ct++);
                    tabUnicodeToDD2.Add('ι', (char)ct++);
                    tabUnicodeToDD2.Add('κ', (char)ct++);
                    tabUnicodeToDD2.Add('λ', (char)ct++);
                    tabUnicodeToDD2.Add('μ', (char)ct++);
                    tabUnicodeToDD2.Add('ν', (char)ct++);
                    tabUnicodeToDD2.Add('ξ', (char)ct++);
                    tabUnicodeToDD2.Add('ο', (char)ct++);
                    tabUnicodeToDD2.Add('π', (char)ct++);
                    tabUnicodeToDD2.Add('ρ', (char)ct++);
                    tabUnicodeToDD2.Add('σ', (char)ct++);
                    tabUnicodeToDD2.Add('τ', (char)ct++);
                    tabUnicodeToDD2.Add('υ', (char)ct++);
                    tabUnicodeToDD2.Add('φ', (char)ct++);
                    tabUnicodeToDD2.Add('χ', (char)ct++);
                    tabUnicodeToDD2.Add('ψ', (char)ct++);
                    tabUnicodeToDD2.Add('ω', (char)ct++);



                    // The twelve accented letters and final sigma take 240 to 252, so 'Ά' gets 240
                    // and 'ς' 252.
                    ct = 240;   // Dalle lettere accentate

                    tabUnicodeToDD2.Add('Ά', (char)ct++);
                    tabUnicodeToDD2.Add('Έ', (char)ct++);
                    tabUnicodeToDD2.Add('Ό', (char)ct++);
                    tabUnicodeToDD2.Add('Ώ', (char)ct++);
                    tabUnicodeToDD2.Add('ά', (char)ct++);
                    tabUnicodeToDD2.Add('έ', (char)ct++);
                    tabUnicodeToDD2.Add('ή', (char)ct++);
                    tabUnicodeToDD2.Add('ί', (char)ct++);
                    tabUnicodeToDD2.Add('ϊ', (char)ct++);
                    tabUnicodeToDD2.Add('ό', (char)ct++);
                    tabUnicodeToDD2.Add('ύ', (char)ct++);
                    tabUnicodeToDD2.Add('ώ', (char)ct++);
                    tabUnicodeToDD2.Add('ς', (char)ct++);

                    tabDDToUnicode2.Clear();
                    // The whole Greek table is reversible and copied; if two entries ever shared a
                    // code, DigideviceToUnicode would give that code to whichever entry the
                    // hashtable enumerates first.
                    en = tabUnicodeToDD2.GetEnumerator();
                    while (en.MoveNext())
                        tabDDToUnicode2.Add((char)en.Key, (char)en.Value);

                    #endregion


                    #region MAPPA CARATTERI SPECIALI JAPAN
                    // Japanese symbols and katakana have no fallbacks, so the whole table is
                    // copied to the reverse table below.
                    tabUnicodeToDD3.Add('千', '€');
                    tabUnicodeToDD3.Add('万', '\x0081');
                    tabUnicodeToDD3.Add('円', '‚');
                    tabUnicodeToDD3.Add('→', 'ƒ');
                    tabUnicodeToDD3.Add('←', '„');
                    tabUnicodeToDD3.Add('\u3000', '…');
                    tabUnicodeToDD3.Add('ヲ', '†');
                    tabUnicodeToDD3.Add('ァ', '‡');
                    tabUnicodeToDD3.Add('ィ', 'ˆ');
                    tabUnicodeToDD3.Add('ゥ', '‰');
                    tabUnicodeToDD3.Add('ェ', 'Š');
                    tabUnicodeToDD3.Add('ォ', '‹');
                    tabUnicodeToDD3.Add('ャ', 'Œ');
                    tabUnicodeToDD3.Add('ュ', '\x008D');
                    tabUnicodeToDD3.Add('ョ', 'Ž');
                    tabUnicodeToDD3.Add('ッ', '\x008F');
                    tabUnicodeToDD3.Add('ー', '\x0090');
                    tabUnicodeToDD3.Add('ア', '‘');
                    tabUnicodeToDD3.Add('イ', '’');
                    tabUnicodeToDD3.Add('ウ', '“');
                    tabUnicodeToDD3.Add('エ', '”');
                    tabUnicodeToDD3.Add('オ', '•');
                    tabUnicodeToDD3.Add('カ', '–');
                    tabUnicodeToDD3.Add('キ', '—');
                    tabUnicodeToDD3.Add('ク', '˜');
                    tabUnicodeToDD3.Add('ケ', '™');
                    tabUnicodeToDD3.Add('コ', 'š');
                    tabUnicodeToDD3.Add('サ', '›');
                    tabUnicodeToDD3.Add('シ', 'œ');
                    tabUnicodeToDD3.Add('ス', '\x009D');
                    tabUnicodeToDD3.Add('セ', 'ž');
                    tabUnicodeToDD3.Add('ソ', 'Ÿ');
                    tabUnicodeToDD3.Add('タ', '\x00A0');
                    tabUnicodeToDD3.Add('チ', '¡');
                    tabUnicodeToDD3.Add('ツ', '¢');
                    tabUnicodeToDD3.Add('テ', '£');
                    tabUnicodeToDD3.Add('ト', '¤');
                    tabUnicodeToDD3.Add('ナ', '¥');
                    tabUnicodeToDD3.Add('ニ', '¦');
                    tabUnicodeToDD3.Add('ヌ', '§');
                    tabUnicodeToDD3.Add('ネ', '¨');
                    tabUnicodeToDD3.Add('ノ', '©');
                    tabUnicodeToDD3.Add('ハ', 'ª');
                    tabUnicodeToDD3.Add('ヒ', '«');
                    tabUnicodeToDD3.Add('フ', '¬');
                    tabUnicodeToDD3.Add('ヘ', '\x00AD');
                    tabUnicodeToDD3.Add('ホ', '®');
                    tabUnicodeToDD3.Add('マ', '¯');
                    tabUnicodeToDD3.Add('ミ', '°');
                    tabUnicodeToDD3.Add('ム', '±');
                    tabUnicodeToDD3.Add('メ', '²');
                    tabUnicodeToDD3.Add('モ', '³');
                    tabUnicodeToDD3.Add('ヤ', '´');
                    tabUnicodeToDD3.Add('ユ', 'µ');
                    tabUnicodeToDD3.Add('ヨ', '¶');
                    tabUnicodeToDD3.Add('ラ', '·');
                    tabUnicodeToDD3.Add('リ', '¸');
                    tabUnicodeToDD3.Add('ル', '¹');
                    tabUnicodeToDD3.Add('レ', 'º');
                    tabUnicodeToDD3.Add('ロ', '»');
                    tabUnicodeToDD3.Add('ワ', '¼');
                    tabUnicodeToDD3.Add('ン', '½');
                    tabUnicodeToDD3.Add('゛', '¾');
                    tabUnicodeToDD3.Add('゜', '¿');

                    tabDDToUnicode3.Clear();
                    en = tabUnicodeToDD3.GetEnumerator();
                    while (en.MoveNext())
                        tabDDToUnicode3.Add((char)en.Key, (char)en.Value);

                    #endregion


                    break;
                #endregion

                // Only the subset 0 pair is filled for FBUS; tables 1 to 3 stay empty.
                case TipiFont.FBUS_EUROPA:
                    #region TRADUZIONE PUNTI DA FBUS A INTERNO

                    // La libreria FBUS lavora in UNICODE.
                    // Le due tabelle di sotto sono parallele, cosi' la stringa va in Unicode
                    // attraverso la rete fbus senza caratteri indefiniti.

                    tabUnicodeToDD.Add('Č', 'C');
                    tabUnicodeToDD.Add('č', 'c');
                    tabUnicodeToDD.Add('đ', 'd');

                    tabUnicodeToDD.Add('ű', 'u');
                    tabUnicodeToDD.Add('ő', 'o');

                    // The Polish device characters here differ from type 4: 'ż' maps to '™' here
                    // and to '\x008F' there.
                    tabUnicodeToDD.Add('Ł', '\x0086');
                    tabUnicodeToDD.Add('ż', '™');
                    tabUnicodeToDD.Add('ł', '‡');
                    tabUnicodeToDD.Add('ę', '…');
                    tabUnicodeToDD.Add('ć', 'ƒ');
                    tabUnicodeToDD.Add('ą', '\x0081');
                    tabUnicodeToDD.Add('ń', '‰');
                    tabUnicodeToDD.Add('Ś', '”');
                    tabUnicodeToDD.Add('ś', '•');
                    tabUnicodeToDD.Add('Ź', '–');
                    tabUnicodeToDD.Add('ź', '—');

                    // The reverse list repeats the Polish pairs above by hand, leaving out the
                    // one-way Č, č, đ, ű and ő, so the two lists have to be edited together.
                    tabDDToUnicode.Add('Ł', '\x0086');
                    tabDDToUnicode.Add('ż', '™');
                    tabDDToUnicode.Add('ł', '‡');
                    tabDDToUnicode.Add('ę', '…');
                    tabDDToUnicode.Add('ć', 'ƒ');
                    tabDDToUnicode.Add('ą', '\x0081');
                    tabDDToUnicode.Add('ń', '‰');
                    tabDDToUnicode.Add('Ś', '”');
                    tabDDToUnicode.Add('ś', '•');
                    tabDDToUnicode.Add('Ź', '–');
                    tabDDToUnicode.Add('ź', '—');
                    #endregion
                    break;
                case TipiFont.IsobusVT3:
                    {
                        // Subset 0 comes from ISO-8859-1, subset 1 from ISO-8859-5 and subset 2
                        // from ISO-8859-7; only subset 0 gets a reverse table, so
                        // DigideviceToUnicode with subset 1 or 2 leaves text unchanged for this
                        // type.
                        System.Text.Encoding src = System.Text.Encoding.GetEncoding("ISO-8859-1");
                        System.Text.Encoding src1 = System.Text.Encoding.GetEncoding("ISO-8859-5");
                        System.Text.Encoding src2 = System.Text.Encoding.GetEncoding("ISO-8859-7");
                        System.Text.Encoding unicode = System.Text.Encoding.Unicode;

                        // Bytes below 32 are not mapped, so control characters pass through the
                        // conversions unchanged and GetDDMapPosition returns 0 for them.
                        for (int i = 32; i < 256; i++)
                        {
                            char c = (char)i;
                            byte[] srcBytes = new byte[1];
                            srcBytes[0] = (byte)(i);
                            // Hashtable.Add throws on a key already present; the catch then skips
                            // the remaining adds for that byte, so a Cyrillic collision also drops
                            // the Greek entry for the same byte, while adds made earlier in the
                            // iteration stay.
                            try
                            {
                                // Each byte is decoded alone through each code page to UTF-16, and
                                // the first char of the result is taken as its Unicode character.
                                byte[] unicodeBytes = System.Text.Encoding.Convert(src, unicode, srcBytes);
                                char Convert_West = unicode.GetChars(unicodeBytes)[0];
                                unicodeBytes = System.Text.Encoding.Convert(src1, unicode, srcBytes);
                                char Convert_Cyril = unicode.GetChars(unicodeBytes)[0];
                                unicodeBytes = System.Text.Encoding.Convert(src2, unicode, srcBytes);
                                char Convert_Greek = unicode.GetChars(unicodeBytes)[0];

                                // ISO-8859-1 decodes byte n to U+00nn, so subset 0 is the identity
                                // on 32 to 255: 'é' maps to 0xE9, and DigideviceToUnicode replaces
                                // each of these characters with itself.
                                tabDDToUnicode.Add(Convert_West, (char)i);
                                tabUnicodeToDD.Add(Convert_West, (char)i);

                                // Here 'А' maps to 0xB0 and 'Α' to 0xC1; ASCII bytes decode to
                                // themselves in all three pages, so Latin letters also pass
                                // unchanged under subsets 1 and 2.
                                tabUnicodeToDD1.Add(Convert_Cyril, (char)i);
                                tabUnicodeToDD2.Add(Convert_Greek, (char)i);

                            }
                            catch (Exception e)
                            {
                            }
                        }
                    }
                    break;

                case TipiFont.DigiDeviceType05:
                    {
                        System.Text.Encoding src = System.Text.Encoding.GetEncoding("ISO-8859-1");
                        // Same as IsobusVT3 except that Cyrillic comes from windows-1251, where
                        // 'А' is 0xC0 rather than 0xB0.
                        System.Text.Encoding src1 = System.Text.Encoding.GetEncoding("windows-1251");
                        System.Text.Encoding src2 = System.Text.Encoding.GetEncoding("ISO-8859-7");
                        System.Text.Encoding unicode = System.Text.Encoding.Unicode;

                        for (int i = 32; i < 256; i++)
                        {
                            char c = (char)i;
                            byte[] srcBytes = new byte[1];
                            srcBytes[0] = (byte)(i);
                            try
                            {
                                byte[] unicodeBytes = System.Text.Encoding.Convert(src, unicode, srcBytes);
                                char Convert_West = unicode.GetChars(unicodeBytes)[0];
                                unicodeBytes = System.Text.Encoding.Convert(src1, unicode, srcBytes);
                                char Convert_Cyril = unicode.GetChars(unicodeBytes)[0];
                                unicodeBytes = System.Text.Encoding.Convert(src2, unicode, srcBytes);
                                char Convert_Greek = unicode.GetChars(unicodeBytes)[0];

                                tabDDToUnicode.Add(Convert_West, (char)i);
                                tabUnicodeToDD.Add(Convert_West, (char)i);

                                tabUnicodeToDD1.Add(Convert_Cyril, (char)i);
                                tabUnicodeToDD2.Add(Convert_Greek, (char)i);

                            }
                            catch (Exception e)
                            {
                            }
                        }
                    }
                    break;

            }

        }


        /// <summary>
        /// Converte una stringa da unicode a charset della DigiDevice
        /// </summary>
        /// <param name="Frase">stringa unicode</param>
        /// <param name="subset">0 western   1 cyril    2 greco</param>
        /// <returns>la sringa encoded</returns>
        public string UnicodeToDigidevice(string Frase, int subset)
        {
            // A null Frase makes the first entry throw, which is caught, so every entry fails
            // and null is returned; with an empty table the input is returned as it was.
            string FraseConvertita = Frase;
            char[] convertiti = Frase == null ? null : Frase.ToCharArray();

            bool modificato = false;

            // Subset 1, 2 or 3 picks that table; any other value, 0 or not, uses the western
            // table.
            System.Collections.IDictionaryEnumerator en = tabUnicodeToDD.GetEnumerator();
            if (subset == 1)
                en = tabUnicodeToDD1.GetEnumerator();
            if (subset == 2)
                en = tabUnicodeToDD2.GetEnumerator();
            if (subset == 3)
                en = tabUnicodeToDD3.GetEnumerator();
            // Each entry converts only the characters that held its key in the text as given, so
            // a value that is also a key of another entry (Ś -> Š, Š -> S) is not converted again
            // and the hashtable order does not matter.
            while (en.MoveNext())
            {
                try
                {
                    // Reads from Frase and writes into the copy; keys within a table are distinct,
                    // so each position is written at most once, and the work is the table size
                    // times the text length.
                    for (int k = 0; k < Frase.Length; k++)
                        if (Frase[k] == (char)en.Key) convertiti[k] = (char)en.Value;
                }
                catch (Exception ex)
                {
                }
            }
            // Example for type 4, subset 0: "Łódź" gives '†' for Ł, keeps 'ó' and 'd', which have
            // no entry, and gives '\x008D' for ź.
            if (convertiti != null) FraseConvertita = new string(convertiti);

            return FraseConvertita;

        }


        /// <summary>
        /// Undoes UnicodeToDigidevice for the reversible pairs by replacing every occurrence of
        /// each device character with its Unicode key; any occurrence counts, so a '€' already in
        /// the text also becomes 'Ą' under type 4. Example: "†ód\x008D" gives back "Łódź", but a
        /// "C" that came from 'Č' stays "C".
        /// </summary>
        public string DigideviceToUnicode(string Frase, int subset)
        {
            string FraseConvertita = Frase;

            bool modificato = false;

            // Same subset rule as UnicodeToDigidevice, so a round trip must pass the same subset
            // to both.
            System.Collections.IDictionaryEnumerator en = tabDDToUnicode.GetEnumerator();
            if (subset == 1)
                en = tabDDToUnicode1.GetEnumerator();
            if (subset == 2)
                en = tabDDToUnicode2.GetEnumerator();
            if (subset == 3)
                en = tabDDToUnicode3.GetEnumerator();
            // Each Replace works on the result of the previous one, so if a key were the value of
            // a different entry the outcome would depend on hashtable order; in the tables built
            // above no key is the value of another entry.
            while (en.MoveNext())
                FraseConvertita = FraseConvertita.Replace((char)en.Value, (char)en.Key);

            return FraseConvertita;
        }


        // restituisce il valore nella mappa del DigiDevice
        public System.Int16 GetDDMapPosition(System.Int16 unicodechar, int subset)
        {
            System.Int16 ddmap = 0;

            // Same subset rule as the two converters.
            System.Collections.Hashtable tabellaScelta = tabUnicodeToDD;
            if (subset == 1)
                tabellaScelta = tabUnicodeToDD1;
            if (subset == 2)
                tabellaScelta = tabUnicodeToDD2;

            if (subset == 3)
                tabellaScelta = tabUnicodeToDD3;

            // The cast is needed because Hashtable compares boxed keys with Equals, and a boxed
            // Int16 never equals a boxed char, so an uncast lookup would always miss; negative
            // inputs wrap, so -1 looks up U+FFFF.
            if (tabellaScelta.ContainsKey((char)unicodechar))
            {
                System.Object valdd = tabellaScelta[(char)unicodechar];
                char val = (char)valdd;
                // A value above 0x7FFF would come back negative after this cast; every value
                // stored above is lower.
                ddmap = (System.Int16)val;
            }


            return ddmap;
        }







    }
}
