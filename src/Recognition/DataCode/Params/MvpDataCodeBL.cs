using System.Text;
using MvpAlgorithmsApi.Common.Params;

namespace MvpAlgorithmsApi.Recognition.DataCode.Params
{
    public class MvpDataCodeBL
    {
        /* Maximum number of decoded result */
        public int MVP_DC_MAX_CODE = 100;
        /* Maximum length of decoded result */
        public int MVP_DC_MAX_CODE_DATA = 4000;
        /* Maximum number of scan lines */
        public int MVP_MAX_SCAN_LINES = 1000;
        /* Maximum number of training images */
        public int MVP_MAX_TRAIN_IMGS = 10;

        /* Data Matrix ECC200 */
        public int MVP_DM = 0x01;
        /* ISO/IEC 18004 Model 1 and 2 QR code */
        public int MVP_QR = 0x02;
        /* VeriCode two-level two-dimensional code */
        public int MVP_VC = 0x04;
        /* Micro QR code, a micro code version of QR code */
        public int MVP_MQR = 0x08;
        /* ISO/IEC 15438 PDF417 code */
        public int MVP_PDF417 = 0x10;
        /* QR code model 1 */
        public int MVP_QR_M1 = 0x20;

        /* Any polarity, trainning will -1*/
        public int MVP_DC_POLAR_ANY = 0x00;
        /* Dark target on light background, train it or leave unchanged */
        public int MVP_DC_POLAR_DARK_ON_LIGHT = 0x01;
        /* Light target on dark background, train it or leave unchanged */
        public int MVP_DC_POLAR_LIGHT_ON_DARK = 0x02;

        /* Don't care about mirror images, trainning will -1*/
        public int MVP_DC_MIRROR_ANY = 0;
        /* Decode only normal symbols, train it or leave unchanged */
        public int MVP_DC_MIRROR_NO = 1;
        /* Decode only mirror images, train it or leave unchanged */
        public int MVP_DC_MIRROR_YES = 2;

        /* Decode standard symbols */
        public int MVP_STANDARD = 0x01;
        /* Decode dotmatrix symbols */
        public int MVP_DOTMATRIX = 0x02;
        /* Decode contour symbols */
        public int MVP_CONTOUR = 0x04;

        /* Disable quality evaluation of code */
        public int MVP_DC_QE_TYPE_DISABLE = (0x00);
        /* DPM quality evaluation of code */
        public int MVP_DC_QE_TYPE_DPM = (0x01);
        /* ISO15415 quality evaluation of code */
        public int MVP_DC_QE_TYPE_ISO15415 = (0x02);
        /* SEMI quality evaluation of code */
        public int MVP_DC_QE_TYPE_SEMI = (0x04);
        /* Bitmap of quality item enable */

        /* DPM checkerboard contrast(DPM) */
        public int MVP_DC_QE_ITEM_DPM_CC = (0x01);
        /* DPM cell modulation(DPM) */
        public int MVP_DC_QE_ITEM_DPM_CM = (0x02);
        /* DPM Reflectance Margin(DPM) */
        public int MVP_DC_QE_ITEM_DPM_RM = (0x04);
        /* DPM fixed pattern damage(DPM) */
        public int MVP_DC_QE_ITEM_DPM_FPD = (0x08);
        /* DPM axial non-uniformity(DPM) */
        public int MVP_DC_QE_ITEM_DPM_AN = (0x10);
        /* DPM grid non-uniformity(DPM) */
        public int MVP_DC_QE_ITEM_DPM_GN = (0x20);
        /* DPM print growth horizontal(DPM) */
        public int MVP_DC_QE_ITEM_DPM_PGH = (0x40);
        /* DPM print growth vertical(DPM) */
        public int MVP_DC_QE_ITEM_DPM_PGV = (0x80);
        /* DPM unused error correction for ECC 200(DPM) */
        public int MVP_DC_QE_ITEM_DPM_UEC = (0x100);
        /* DPM decode for PDF 417(DPM) */
        public int MVP_DC_QE_ITEM_DPM_DEC = (0x200);
        /* DPM finder pattern for codabar(DPM) */
        public int MVP_DC_QE_ITEM_DPM_FID = (0x400);
        /* DPM reference decode for QR code(DPM) */
        public int MVP_DC_QE_ITEM_DPM_VID = (0x800);

        /* ISO15415 symbol contrast(15415) */
        public int MVP_DC_QE_ITEM_ISO15415_SC = (0x01);
        /* ISO15415 modulation(15415) */
        public int MVP_DC_QE_ITEM_ISO15415_MOD = (0x02);
        /* ISO15415 Reflectance Margin(15415) */
        public int MVP_DC_QE_ITEM_ISO15415_RM = (0x04);
        /* ISO15415 fixed pattern damage(15415) */
        public int MVP_DC_QE_ITEM_ISO15415_FPD = (0x08);
        /* ISO15415 axial non-uniformity(15415) */
        public int MVP_DC_QE_ITEM_ISO15415_AN = (0x10);
        /* ISO15415 grid non-uniformity(15415) */
        public int MVP_DC_QE_ITEM_ISO15415_GN = (0x20);
        /* ISO15415 print growth horizontal(15415) */
        public int MVP_DC_QE_ITEM_ISO15415_PGH = (0x40);
        /* ISO15415 print growth vertical(15415) */
        public int MVP_DC_QE_ITEM_ISO15415_PGV = (0x80);

        /* unused error correction for ECC 200(15415) */
        public int MVP_DC_QE_ITEM_ISO15415_UEC = (0x100);
        /* decode for PDF 417(15415) */
        public int MVP_DC_QE_ITEM_ISO15415_DEC = (0x200);
        /* finder pattern for codabar(15415) */
        public int MVP_DC_QE_ITEM_ISO15415_FID = (0x400);
        /* reference decode for QR code(15415) */
        public int MVP_DC_QE_ITEM_ISO15415_VID = (0x800);

        /* SEMI symbol contrast(Semi) */
        public int MVP_DC_QE_ITEM_SEMI_SC = (0x01);
        /* SEMI signal-noise ratio(Semi) */
        public int MVP_DC_QE_ITEM_SEMI_SNR = (0x02);
        /* SEMI horizontal modulation grade(Semi) */
        public int MVP_DC_QE_ITEM_SEMI_HMG = (0x04);
        /* SEMI first pixel damage(Semi) */
        public int MVP_DC_QE_ITEM_SEMI_FPD = (0x08);
        /* SEMI vertical modulation grade(Semi) */
        public int MVP_DC_QE_ITEM_SEMI_VMG = (0x10);
        /* SEMI dimensional module crosswise(Semi) */
        public int MVP_DC_QE_ITEM_SEMI_DMCW = (0x20);
        /* SEMI dimensional module crosswise(Semi) */
        public int MVP_DC_QE_ITEM_SEMI_DMCH = (0x40);
        /* SEMI current density(Semi) */
        public int MVP_DC_QE_ITEM_SEMI_CD = (0x80);

        /* SEMI symbol unused error correction(Semi) */
        public int MVP_DC_QE_ITEM_SEMI_UEC = (0x100);
        /* SEMI horizontal mesh modulation(Semi) */
        public int MVP_DC_QE_ITEM_SEMI_HMM = (0x200);
        /* SEMI vertical mesh modulation(Semi) */
        public int MVP_DC_QE_ITEM_SEMI_VMM = (0x400);

        /* Encoding UTF-8 */
        public int MVP_DC_ENCODING_FORMAT_UTF8 = (0x00);
        /* Encoding GBK */
        public int MVP_DC_ENCODING_FORMAT_GBK = (0x01);

    }
}
