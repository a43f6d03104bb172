using System;
using System.Web;
using MethodExtensions;
using System.Drawing;
using System.IO;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Utils
{
    /// <summary>
    /// This class contains methods for imaging-processing to manage such image content.
    /// </summary>
    public class Imaging
    {
        /// <summary>
        /// This method resizes an image based on a width and a flag HeightIsSame. If the flag is set to false, than the image produced by this function will be equal to the width and height in propotion to the original image. If set true, the image will be equal to the width set in the constructor and height as the same as the width.
        /// </summary>
        /// <param name="Width"></param>
        /// <param name="picture"></param>
        /// <param name="origFilename"></param>
        /// <param name="mappedTempFolder"></param>
        /// <param name="HeightIsSame"></param>
        /// <returns>Byte[] original image resized</returns>
        public static byte[] ResizeImageWithAspect(int Width, byte[] picture, string origFilename, string mappedTempFolder, bool HeightIsSame)
        {

            //write the file to a temporary location
            string extension = Path.GetExtension(origFilename);
            // The bytes are written to a GUID-named file under mappedTempFolder so concurrent
            // calls do not collide. The original extension is kept so the file keeps its type.
            string tFilename = Guid.NewGuid().ToString();
            string ImagePath = mappedTempFolder.SlashRight() + tFilename + extension;
            FileStream fileStream = new FileStream(ImagePath, FileMode.Create);

            fileStream.Write(picture, 0, picture.Length);
            fileStream.Flush();
            fileStream.Close();
            fileStream.Dispose();


            Image originalImage;
            try
            {
                // Image.FromFile keeps the file locked until the image is disposed. That is why
                // the temporary file is deleted only after originalImage.Dispose below. If
                // decoding fails, the file is removed before the exception propagates.
                originalImage = Image.FromFile(ImagePath);
            }
            catch
            {
                File.Delete(ImagePath);
                throw;
            }
            int thumbnailWidth = Width;

            //set the thumbnail height propotional to the thumbnail width
            float AR = (float)Width / originalImage.Width;
            // Height scales by Width over the original width. Example: an 800x600 original with
            // Width 200 gives AR 0.25 and thumbnailHeight 150.
            int thumbnailHeight = Convert.ToInt32(originalImage.Height * AR);
            int bitmapHeight = thumbnailHeight;
            // With HeightIsSame the canvas is Width by Width, but the image is still drawn at its
            // proportional height. A 200x150 result sits at the top of a 200x200 canvas. A taller
            // image, such as 600x800 giving 267 rows, is cut off at the bottom.
            if (HeightIsSame) bitmapHeight = Width;
            
            //create a blank Bitmap of thumbnail Width & Height
            Bitmap XThumbImage = new System.Drawing.Bitmap(thumbnailWidth, bitmapHeight);
            Graphics XGraphicImage = Graphics.FromImage(XThumbImage);
            XGraphicImage.CompositingQuality = CompositingQuality.HighQuality;

            XGraphicImage.SmoothingMode = SmoothingMode.HighQuality;
            XGraphicImage.InterpolationMode = InterpolationMode.HighQualityBicubic;
            //Width & Height of the destination High Resolution Image
            Rectangle myDestCoordinate = new Rectangle(0, 0, thumbnailWidth, thumbnailHeight);
            //Draw the High Resolution Sized image to the exact region of 
            // the previously created blank bitmap( Thumbnail Image)
            if (!HeightIsSame)
            {
                XGraphicImage.FillRectangle(System.Drawing.Brushes.White, myDestCoordinate);
                XGraphicImage.DrawImage(originalImage, myDestCoordinate);
            }
            else
            {
                // The whole square canvas is filled first, so rows the image does not cover come
                // out white in the JPEG.
                XGraphicImage.FillRectangle(System.Drawing.Brushes.White, new Rectangle(0, 0, thumbnailWidth, bitmapHeight));
                XGraphicImage.DrawImage(originalImage, myDestCoordinate);
            }

            //Create Thumbnail in the Destination folder
            string ThumbImagePath = mappedTempFolder.SlashRight() + Guid.NewGuid().ToString() + ".jpg";
            // Output is always JPEG, whatever the input format, and goes through a second
            // GUID-named temporary file.
            XThumbImage.Save(ThumbImagePath, System.Drawing.Imaging.ImageFormat.Jpeg);
            XGraphicImage.Flush();
            XGraphicImage.Dispose();
            originalImage.Dispose();
            XThumbImage.Dispose();


            //now return the resized image content back
            fileStream = new FileStream(ThumbImagePath, FileMode.Open);
            byte[] returnedBytes = new byte[fileStream.Length];
            fileStream.Read(returnedBytes, 0, returnedBytes.Length);
            fileStream.Flush();
            fileStream.Close();
            fileStream.Dispose();

            //cleanup
            try
            {
                // Cleanup errors are ignored because the result is already in memory.
                File.Delete(ImagePath);
                File.Delete(ThumbImagePath);
            }
            catch { }


            return returnedBytes;
        }
        /// <summary>
        /// This method is used to test if a given file name has an image file extension or not. Accepted formats include PNG, GIF, JPEG, JPG.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static bool IsImageExtension(string filename)
        {
            // The extension is lowercased, so "PHOTO.JPG" passes. A name with no extension gives
            // an empty string and false. filename must not be null.
            string extension = Path.GetExtension(filename).ToLower();
            if (extension == ".jpg" || extension == ".jpeg" || extension == ".png" || extension == ".gif")
                return true;
            else
                return false;
        }
    }
}
