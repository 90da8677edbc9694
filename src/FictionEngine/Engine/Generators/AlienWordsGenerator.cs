/*
 * Makes a random code word without reading its input: two to four three-letter chunks copied from
 * a fixed character pool, with a dash before the last chunk one time in six.
 */
using FictionEngine.Engine;
using UnityEngine;

namespace FictionEngine.Engine.Generators
{
    /// <summary>
    /// Keeps the class from being stripped from builds, since it is only created through Activator
    /// from a type named in the settings.
    /// </summary>
    [UnityEngine.Scripting.Preserve]
    public class AlienWordsGenerator : ICodedWordsGenerator
    {
        public string Generate(string word)
        {
            string code = string.Empty;
            // Integer Random.Range excludes its maximum, so chunks runs 2 to 4 and dash 0 to 5; with
            // chunks 3 and dash 1 the result is chunk, chunk, "-", chunk.
            int chunks = Random.Range(2, 5);
            int dash = Random.Range(0, 6);

            while (chunks > 0)
            {
                if (dash == 1 && chunks == 1)
                    code += "-";

                int offset = Random.Range(0, 100);
                // Offsets are multiples of 3 from 0 to 297, so chunks never overlap and the pool
                // needs at least 300 characters.
                offset *= 3;

                code += m_pool.Substring(offset, 3);
                chunks -= 1;
            }

            return code;
        }

        private string m_pool =
        "ActtisrifkomAlmnalkilgulAneldurmanAsalmtelsemAvoensumAzalcerzocBarraxamgalBarsulendelaBartardagrisBilkesgulrylBrourtalnalCamadkessavCormimnogtarCronbanlephinDanarbkilbonDanrishbanmasDuradbartroDurkurkilkarEladargamondElajacamkessEramrintarFedineholmasFedtalalaronFirmerbriltaGalsenxedanGamthfiramGanyinnogtelGloglikomwatGlohokomxGohtopguldurHolmurylvarHonkarjosenIlinemelsemIneyatarrutIsakcrontopIsfedalmjaJoraxborbKalbelnikbilKesasgessrylKessbanonenLanbrilkilantLeonunphiLexantrylLidtessdormanLorkombakkarLoruntrosnogMimalmyinholMimzalumkarMusjolbakNabmelvarmimNicerrishtopNikmerineiNogendthalNubsengallidNuzocantakOmonelvoOndmasoorifOnwatsavimOoasjumumOobinankamOrdArblidasphiOrdArbvalnogbinOrdKamtessmanadOrdNalzalwatgalOrdRinjumkammusOrdUngallorlanOrisjumphiOumglikarPhilanzeluPinookadarRessenmelssRinnalelagulRishhotatalaRishlidrinlanRishomgessrifRoncajumooRylsemnaldanRyltromyrbelSavzelakvoSelpinakniSemleslusbonSulyinnablanTahonkarraxTalanborgloTartalcalerTatphinrishonTattantardarTopkedorcomTopverholerUkurtanvoUladonddarUlkamkagliVarbanelnikVarkaglionVarnatvolidXbakgalrutXebaknabrylXelecortalXmuskarbonZelantrosphin";
    }
}
