/*
 * Builds and returns a multi-line text by decrypting fixed fragments with prineto.strcrypto.detxt
 * and appending each one followed by Environment.NewLine. Folyolistasqlmaster first fetches a
 * period string through GetIdoszakParam and reads two debit and two credit values from it with
 * strproc.FindStringParam. Fokonyviszamok2like turns those values into pieces that are spliced
 * between fragments. par.vevok chooses one of three layouts, par.partnerek swaps alternative
 * fragments at fixed points, and par.sorrend chooses between two fragments near the end. The
 * method runs nothing against any data source; it only returns the assembled text to its caller.
 */
using System;
using System.ServiceModel;
using System.IO.Compression;
using Ionic.Zip;


namespace naplodotnet
{
    public partial class naplodataprovider
    {
        /// <summary>
        /// NoInlining makes the JIT keep this method as its own call frame instead of folding it
        /// into callers. The method depends only on par and the period string looked up from it,
        /// and returns the text for the requested combination of par.vevok, par.partnerek and
        /// par.sorrend. When par.vevok is not 0, 1 or 2, no branch runs and the result is the empty
        /// string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string Folyolistasqlmaster(Listaparams par)
        {
			// The period identifier is cast to int before the lookup. The returned string may be
			// null, so each later lookup substitutes string.Empty through the null-coalescing
			// operator rather than passing null into FindStringParam.
			string idoszak = GetIdoszakParam((int)par.idoszak_azonosito);
			// Two values are read from the period string and joined with a comma into one list. If
			// both lookups come back empty, debit is just "," rather than an empty string, so
			// Fokonyviszamok2like must be able to handle empty items on either side of the comma.
			String debit = strproc.FindStringParam(idoszak ?? string.Empty,prineto.strcrypto.detxt("ИСиDGftj@"),"")+","+strproc.FindStringParam(idoszak ?? string.Empty,prineto.strcrypto.detxt("ЗМ/ѰMd{uǔڌƤm"),"");
			// Built the same way as debit, from a different pair of keys, so credit can also end
			// up as "," when neither value is present in the period string.
			String credit = strproc.FindStringParam(idoszak ?? string.Empty,prineto.strcrypto.detxt("ИMѰMdַۨ"),"")+","+strproc.FindStringParam(idoszak ?? string.Empty,prineto.strcrypto.detxt("ЗM/ѰMdַډ舨"),"");

			// Each debit piece is produced by passing the whole comma-joined list plus a second,
			// decrypted argument; the same three second arguments are reused for the credit
			// pieces, so the debit and credit pieces with matching suffixes differ only in the
			// list they start from.
			String fd1 = Fokonyviszamok2like(debit,prineto.strcrypto.detxt("ķń't@"));
			String fd2 = Fokonyviszamok2like(debit,prineto.strcrypto.detxt("įĩn`t"));
			String fd3 = Fokonyviszamok2like(debit,prineto.strcrypto.detxt("īƒp^ƒ"));

			// Uses the same three second arguments as the debit pieces, in the same order, applied
			// to the credit list.
			String fk1 = Fokonyviszamok2like(credit,prineto.strcrypto.detxt("ķń't@"));
			String fk2 = Fokonyviszamok2like(credit,prineto.strcrypto.detxt("įĩn`t"));
			String fk3 = Fokonyviszamok2like(credit,prineto.strcrypto.detxt("īƒp^ƒ"));


			// The accumulator starts empty and each branch only appends to it, so the text is
			// built strictly top to bottom. Every append ends with Environment.NewLine, which
			// makes any non-empty result end with a line break.
			String osszesitett_folyolistasql = "";
 

           // The three par.vevok tests are separate if statements rather than else-if, but because
           // they compare against distinct values, at most one branch adds text.
           if (par.vevok==0)
           {
			   // This opening fragment and the one after it are identical in all three branches,
			   // so the layouts share the same first two lines.
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċĵ0уӊŃYOOƦk`fohU5K^KDcfhW1K^IDQRH6FSYfV7F_H`c5KhKohUm")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċď0уӊŃYOؐqctYUP_ZKVZKVKYŃ")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРĩƏK.Ƒ")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРĭƏK.ƑوМƎKEŃ")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРīƐŊŃ")+Environment.NewLine;
			   // The first debit piece is placed between two fixed fragments on a single line;
			   // this is the only computed value this layout uses.
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРīƐYơٰ")+fd1+prineto.strcrypto.detxt("̃E")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРǐǒ̃SH̃SM̃SKS_|Ⴔ̃KMNΓ")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРǐǍٴȱƠӎЃقٴۡ")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРǐǒܻظۢŃ")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРüӯӉüԾäݭڟ")+Environment.NewLine;
			   // par.partnerek switches between three alternatives at each switch point: 0, 1 and
			   // 2 each add one extra line at a different place around the two fixed fragments.
			   // For any other value, none of the optional lines appear, and only the fixed
			   // fragments remain.
			   if (par.partnerek==0) osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċď0ݭ")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРҀӯݭڟ")+Environment.NewLine;
			   // With par.partnerek equal to 1, this is the only optional line added at this
			   // switch point; the optional lines for 0 and 2 are skipped.
			   if (par.partnerek==1) osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРѓ")+Environment.NewLine;

			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРԌݾ۩ݯ")+Environment.NewLine;
			   if (par.partnerek==2) osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРԍݮݝۏݔ")+Environment.NewLine;

			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРҗ¨")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРٵ׆ݍ\\fhʵ˴")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРԑۺۺդ̷ׇfGoF^i˴")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРپԒ׊݌݌fhϱǶ\\OyhP˴")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРԄ۪׉ݍݍfhĴΨ\\ƤmHlQ`˴")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďР԰֥\\OyhP")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРѤղؙՓղ")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċď0԰ڊ\\O^Ŀܻ۰޼\\[s\\dŃ")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРԼՃԿӑԻŃ")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРԥۿƗ٭ۖ\\]yzxHs\\ȷŃ")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРԳڀڥ٪")+Environment.NewLine;
			   // This fragment reappears in every branch, and the layout from here on repeats much
			   // of the first part with different optional lines, so the text is made of two
			   // similar sections.
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċď0уӊŃYOOƦk`fohU5K^KDWZ1K^IDcfhV7F_H`c5KhKohWď֡\\_yŃ")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċď0уӊŃYOOƦk`fohU5K^KDWZ1K^IDcfhV7F_H`c5KhKoh܏dn")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРüҿԜԐ׍ȱÜ׷\\[s\\dŃ")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРüڻԸ۲߇ni׻\\[s\\dŃ")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРüߔڱڷۅo׻\\[s\\dŃ")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРԼՃԿӑԻ")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРüӯӉüԾäݭڟ")+Environment.NewLine;
			   // The second section has its own partner switch point with fragments that differ
			   // from those of the first section. A single par.partnerek value therefore adds
			   // exactly one line in each section; for example, a value of 2 adds one line near
			   // the top and one near the end.
			   if (par.partnerek==0) osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċď0ؙՓղ")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРҀӯݭڟ")+Environment.NewLine;
			   if (par.partnerek==1) osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРؙչՀՇղ")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРԌݾ۩ݯ")+Environment.NewLine;
			   if (par.partnerek==2) osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРԋԜՍ name> value=>տݷݯ ")+Environment.NewLine;

			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРԷشٺխ")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРܕݦ܎ݙ")+Environment.NewLine;

			   // par.sorrend chooses between two lines around a shared fixed fragment. A value of
			   // 0 adds its fragment before the fixed fragment, 1 adds its fragment after it, and
			   // any other value adds neither. The fragment used for 0 matches one that already
			   // appears earlier in this layout.
			   if (par.sorrend==0) osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРٵ׆ݍ\\fhʵ˴")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРÙָݖ")+Environment.NewLine;
			   if (par.sorrend==1) osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРӯӉڟHS")+Environment.NewLine;
			   // The closing lines are identical for the vevok==0 and vevok==1 layouts, so any
			   // change here must be made in both branches to keep them consistent.
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРضѼՓոްݽݩZIx\\LbMnˎ׻\\Ayh[\\m")+Environment.NewLine;
			   osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРڥ٪ݭڟٿݾ̖ٷ")+Environment.NewLine;
 }
            	// This layout follows the same order as the vevok==0 branch but swaps in different
            	// fragments near the top and in the middle, and splices a credit piece instead of
            	// a debit piece.
            	if (par.vevok==1)
	            {
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċĵ0уӊŃYOOƦk`fohU5K^KDcfhW1K^IDQRH6FSYfV7F_H`c5KhKohUm")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċď0уӊŃYOؐqctYUP_ZKVZKVKYŃ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРĩƏK.Ƒ")+Environment.NewLine;
					// These two lines take the place of the two fragments that the vevok==0 layout
					// uses at this position.
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРҋٸԼϷǲӨؘԓï")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРԚԇճӶԸձҕÝ")+Environment.NewLine;
					// The second credit piece is placed at the same position, and between the same
					// fragments, as the first debit piece in the vevok==0 layout.
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРīƐYơٰ")+fk2+prineto.strcrypto.detxt("̃E")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРǐǒ̃SH̃SM̃SKS_|Ⴔ̃KMNΓ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРǐǍٴȱƠӎЃقٴۡ")+Environment.NewLine;
					// This fragment and the next one take the place of a single fragment in the
					// vevok==0 layout, and the second of them also appears again later in this
					// branch.
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРӑԧճԾäݭڟٿݾ̖ٷ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРӑԧճԚԎÃзӸֽпƞݭ\\Jƚܷ\\xכXH")+Environment.NewLine;
					if (par.partnerek==0) osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċď0ݭ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРҀӯݭڟ")+Environment.NewLine;
					if (par.partnerek==1) osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРѓ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРԌݾ۩ݯ")+Environment.NewLine;
					if (par.partnerek==2) osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРԍݮݝۏݔ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРҗ¨")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРٵ׆ݍ\\fhʵ˴")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРԑۺۺդ̷ׇfGoF^i˴")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРپԒ׊݌݌fhϱǶ\\OyhP˴")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРԄ۪׉ݍݍfhĴΨ\\ƤmHlQ`˴")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďР԰֥\\OyhP")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРѤղؙՓղ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċď0԰ڊ\\O^Ŀܻ۰޼\\[s\\dŃ")+Environment.NewLine;
					// This fragment is unique to this layout and stands where the vevok==0 layout
					// has its own fragment. The same position in the second section is handled the
					// same way below.
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ٴڃԕէԟՊ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРԥۿƗ٭ۖ\\]yzxHs\\ȷŃ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРԳڀڥ٪")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċď0уӊŃYOOƦk`fohU5K^KDWZ1K^IDcfhV7F_H`c5KhKohWď֡\\_yŃ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċď0уӊŃYOOƦk`fohU5K^KDWZ1K^IDcfhV7F_H`c5KhKoh܏dn")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРüҿԜԐ׍ȱÜ׷\\[s\\dŃ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРüڻԸ۲߇ni׻\\[s\\dŃ")+Environment.NewLine;
					// An extra line with no counterpart in the vevok==0 layout, inserted before
					// the fragment that both layouts share.
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ԔֶԴָ×֣Ի")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРԼՃԿӑԻ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРӑԧճԚԎÃзӸֽпƞݭ\\Jƚܷ\\xכXH")+Environment.NewLine;
					if (par.partnerek==0) osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċď0ؙՓղ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРҀӯݭڟ")+Environment.NewLine;
					if (par.partnerek==1) osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРؙչՀՇղ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРԌݾ۩ݯ")+Environment.NewLine;
					if (par.partnerek==2) osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРԋԜՍ name> value=>տݷݯ ")+Environment.NewLine;
					// Replaces the fragment that the vevok==0 layout places just before its final
					// fixed lines; the par.sorrend choice and the closing lines after it are the
					// same as in that branch.
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ٴڃԕէԟՊÔ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРܕݦ܎ݙ")+Environment.NewLine;
					if (par.sorrend==0) osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРٵ׆ݍ\\fhʵ˴")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРÙָݖ")+Environment.NewLine;
					if (par.sorrend==1) osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРӯӉڟHS")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРضѼՓոްݽݩZIx\\LbMnˎ׻\\Ayh[\\m")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРڥ٪ݭڟٿݾ̖ٷ")+Environment.NewLine;
	            }	
            	// The third layout is shorter and is the only branch that uses both a debit piece
            	// and a credit piece.
            	if (par.vevok==2)
	            {
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċĵ0уӊŃYOOƦk`fohU5K^KDcfhW1K^IDQRH6FSYfV7F_H`c5KhKohUm")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċď0уӊŃYOؐqctYUP_ZKVZKVKYŃ")+Environment.NewLine;
					// After the shared opening, this layout goes straight to its own fragment and
					// skips the first block of fixed lines that the other two layouts share.
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ء\\s\\dŃ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРӑԧճԾäݭڟٿݾ̖ٷ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРӑԧճԚԎÃзӸֽпƞݭ\\Jƚܷ\\xכXH")+Environment.NewLine;
					if (par.partnerek==0) osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċď0ݭ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРҀӯݭڟ")+Environment.NewLine;
					if (par.partnerek==1) osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРѓ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРԌݾ۩ݯ")+Environment.NewLine;
					if (par.partnerek==2) osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРԍݮݝۏݔ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРҗ¨")+Environment.NewLine;
					// Two decrypted fragments are joined with no separator and form one line, so
					// their text runs together directly.
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ޏޕëè׭˲")+prineto.strcrypto.detxt("\\[s\\d")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ׅؽՀװ\\]yzxHs\\")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ؖڌْڙ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ԚԍծչԾ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ԓ׸׹ټ؝о")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ԚԍծչԾÞܽݥ")+Environment.NewLine;
					// The first debit piece sits between two fixed fragments on one line, followed
					// by the line break.
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ԃՓեӕħ")+fd1+prineto.strcrypto.detxt("ĆĀ")+Environment.NewLine;
					// Here the second credit piece starts a line and is immediately followed by a
					// fixed fragment, with no separator between the two. Any whitespace needed
					// between them must come from the piece or the fragment itself.
					osszesitett_folyolistasql=osszesitett_folyolistasql+fk2+prineto.strcrypto.detxt("ċď0уӊŃYOOƦk`fohU5K^KDWZ1K^IDcfhV7F_H`c5KhKohWď֡\\_yŃ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРٵ׆ݍ\\fhʵ˴")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРԑۺۺդ̷ׇfGoF^i˴")+Environment.NewLine;
					// From this point until the end of the branch there are no par.partnerek or
					// par.sorrend switch points, so every call with vevok==2 produces the same
					// tail.
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ԽԐզٵӲ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("Ժգե֯Ԏ٪Ƶݭڟٿݾ̖ٷĻЃ Ăŀ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďР԰֥\\OyhP")+Environment.NewLine;
					// Besides a fixed prefix, this fragment has the same middle part as a fragment
					// used in the vevok==1 layout, so changes to that shared part need to be kept
					// in line across both branches.
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ءԜ֬ښպٱ֧ķƑݭ\\Jƚܷ\\xהtƣĐ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċď0԰ڊ\\O^Ŀܻ۰޼\\[s\\dŃ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("Ժգե֯ԃԓռոްݽݩZIx\\LbMnˎ׻\\Ayh[\\mŴŎ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРԥۿƗ٭ۖ\\]yzxHs\\ȷŃ")+Environment.NewLine;
					// This line repeats the fragment that was appended right after the credit
					// piece above, so it appears twice in this layout.
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċď0уӊŃYOOƦk`fohU5K^KDWZ1K^IDcfhV7F_H`c5KhKohWď֡\\_yŃ")+Environment.NewLine;
					osszesitett_folyolistasql=osszesitett_folyolistasql+prineto.strcrypto.detxt("ċďРڥ٪ݭڟٿݾ̖ٷ")+Environment.NewLine;
	            }
	// The accumulated text is returned as it is; the caller receives an empty string when
	// par.vevok matched none of the three layouts.
	return osszesitett_folyolistasql;
		}
    
    }
}
