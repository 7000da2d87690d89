/*
 * Loads app settings from an encrypted XML file named mobi in the data folder. loadConfigFile
 * builds a Rijndael key, loads the file, and has Decrypt turn its EncryptedData element back into
 * plain XML. It then copies each /config value it finds into the public fields, and missing nodes
 * keep their defaults. An exception is written to the console and ends the remaining reads, and
 * the key material is cleared either way.
 */
using UnityEngine;
using System.Xml;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System;

public class TALoadCofig : MonoBehaviour
{

    public string helpUrl;
    public bool enableListCamera;
    public string certifiKey = "YOUR_CERTIFICATE_KEY";
    public string serviceId = "YOUR_SERVICE_ID";
    public string serialKeyNum = "YOUR_APP_ID";
    public bool enableSerialCheck = true;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 导入配置文件
    /// </summary>
    public void loadConfigFile()
    {
        RijndaelManaged rndAlg = null;
        try
        {
            rndAlg = new RijndaelManaged();

            // Encoding.Unicode gives two bytes per character, so the key's byte length is twice
            // the string length and must be a size Rijndael accepts: 16, 24 or 32 bytes.
            rndAlg.Key = System.Text.Encoding.Unicode.GetBytes("REPLACE_WITH_KEY");


            XmlDocument xml = new XmlDocument();
            xml.PreserveWhitespace = true;
            // With a null resolver, loading never fetches external DTDs or entities.
            xml.XmlResolver = null;


            xml.Load(Application.dataPath + "/mobi");
            // The /config nodes can only be read after this call, because decryption replaces the
            // EncryptedData element with the plain settings.
            Decrypt(xml, rndAlg);

            XmlNode nd = xml.SelectSingleNode("/config/key");
            if (nd != null)
            {
                certifiKey = nd.InnerText;
                Debug.Log(" load certifiKey ");
            }

            nd = xml.SelectSingleNode("/config/serviceid");
            if (nd != null)
            {
                serviceId = nd.InnerText;
                Debug.Log(serviceId + " load certifiKey ");
            }

            nd = xml.SelectSingleNode("/config/serialcheck");
            if (nd != null)
            {
                // bool.Parse accepts only "true" or "false", in any case and with surrounding
                // spaces trimmed. Any other text throws, and then serialkey, helpurl and
                // listcamera are never read.
                enableSerialCheck = bool.Parse(nd.InnerText);
                Debug.Log(enableSerialCheck + "  serialcheck");
            }

            nd = xml.SelectSingleNode("/config/serialkey");
            if (nd != null)
            {
                serialKeyNum = nd.InnerText;
                Debug.Log(serialKeyNum + "   serialKeyNum");
            }


            nd = xml.SelectSingleNode("/config/helpurl");
            if (nd != null)
            {
                helpUrl = nd.InnerText;
                Debug.Log(helpUrl + "  helpUrl");
            }

            nd = xml.SelectSingleNode("/config/listcamera");
            if (nd != null)
            {
                enableListCamera = bool.Parse(nd.InnerText);
                Debug.Log(enableListCamera + "  enableListCamera");
            }






        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
        }
        finally
        {
            // Clear the buffers
            if (rndAlg != null)
                rndAlg.Clear();
        }

    }


    //解密
    public static void Decrypt(XmlDocument Doc, SymmetricAlgorithm Alg)
    {
        // Check the arguments.
        if (Doc == null)
            throw new ArgumentNullException("Doc");
        if (Alg == null)
            throw new ArgumentNullException("Alg");

        // Find the EncryptedData element in the XmlDocument.
        XmlElement encryptedElement = Doc.GetElementsByTagName("EncryptedData")[0] as XmlElement;

        // If the EncryptedData element was not found, throw an exception.
        if (encryptedElement == null)
        {
            throw new XmlException("The EncryptedData element was not found.");
        }


        // Create an EncryptedData object and populate it.
        System.Security.Cryptography.Xml.EncryptedData ed = new System.Security.Cryptography.Xml.EncryptedData();
        // Only the first EncryptedData element in the document is handled; any later ones stay
        // encrypted.
        ed.LoadXml(encryptedElement);


        System.Security.Cryptography.Xml.EncryptedXml exml = new System.Security.Cryptography.Xml.EncryptedXml();

        // ReplaceData swaps the decrypted bytes into the caller's document in place of the
        // encrypted element, so the result is the changed document.
        byte[] rgbOutput = exml.DecryptData(ed, Alg);
        exml.ReplaceData(encryptedElement, rgbOutput);

    }
}
