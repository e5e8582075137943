using System;
using System.Collections.Generic;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Files;

namespace Params16bitsEncoders {

    /// <summary>
    /// Encodes a drive parameter file as two bytes per value, low byte first; the three files named
    /// 0.0.2.x are packed into three bytes instead.
    /// </summary>
    public class Params16bitsEncoders : FileEncoder {
	
    	private const string EXTRADATAPM = "ATV12#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";

        private const string DOWNGRADEDCOMPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedCom|ATB#value";
		private const string DOWNGRADEDMODEPATH = "MDL#Environment|CFG#States|CFG#AdditionnalStates|CFG#CommunicationMode|PRM#DowngradedMode|ATB#value";
		
		private const string _DRIVE_LESS_MODE="DRIVE_LESS";
		private const string _DOWNLOAD_ONLY_MODE="DOWNLOAD_ONLY";
		private const string _DRIVE_SUP_MODE="DRIVE_SUP";
		private const string _NONE_MODE="NONE";
		
		
		private bool DowngradedCom(ParametersManagerBrick envPm) {
			IAttribute downgradedComElement = (IAttribute)envPm.GetElement(DOWNGRADEDCOMPATH);
			return downgradedComElement.AsBoolean();
		}
		
		private string DowngradedMode(ParametersManagerBrick envPm) {
			IAttribute downgradedModeElement = (IAttribute)envPm.GetElement(DOWNGRADEDMODEPATH);
			return downgradedModeElement.AsString();
		}

        public override byte[] EncodeContent(IFileContent fileToEncode) {
            IList<FileContentElement> content = fileToEncode.GetContent();
            byte[] composedData=null;

            // Only these three file names with exactly two values take the packed three-byte
            // layout; any other count or name falls through to two bytes per value.
            if ( (content.Count==2)
                && ( (fileToEncode.GetName()=="0.0.2.0")
                    || (fileToEncode.GetName()=="0.0.2.1")
                    || (fileToEncode.GetName()=="0.0.2.2")  ) ) {
                composedData= new byte[3];
            
                // Offset advances by the length of each value, so a two-byte value followed by a
                // one-byte value fills the three bytes exactly, e.g. indices 0, 1 then 2.
                int i=0;
                foreach(FileContentElement element in content) {       
                    IAttribute elementValue =element.GetAttribute();
                    byte[] elementBytes = new byte[0];
                    if (elementValue!=null) {
                        elementBytes = elementValue.AsBytes();
                    }
                    
                    // A value longer than two bytes, or an element with no attribute, is silently
                    // dropped in the packed layout, leaving its bytes zero.
                    if (elementBytes.Length==2)  {                    
                        composedData[i]=elementBytes[0];
                        composedData[i+1]=elementBytes[1];                     
                        i=i+2;                        
                  	} else if (elementBytes.Length==1) {
                        composedData[i]=elementBytes[0]; 
                        i=i+1;
                  	}
                  }
                  
            } else {
                  
                // Each value takes two bytes, so three values give a six-byte array; only the
                // first two bytes of each value are copied, and a byte that a value lacks stays zero.
                composedData=new Byte[content.Count*2];

                int i=0;
                foreach(FileContentElement element in content) {            
                    IAttribute elementValue =element.GetAttribute();
                    byte[] elementBytes = new byte[0];
                    if (elementValue!=null) {
                        elementBytes = elementValue.AsBytes();
                    }
                    
                    if (elementBytes.Length>0) {
                        composedData[i]=elementBytes[0];
                    }
                    if (elementBytes.Length>1) {
                        composedData[i+1]=elementBytes[1];
                    }
                    
                    i=i+2;
                    
                }
            }

            return composedData;
        }

        /// <summary>
        /// Every path in this method leaves the result true, so data of any length is accepted; the
        /// mode checks below only select which branch is taken.
        /// </summary>
        public override bool CanWriteData(IFileContent fileToWriteOn, byte[] fileData) {

            bool retorno=true;
            
            IList<FileContentElement> content = fileToWriteOn.GetContent();
            
            // Zero-length input skips both branches and is accepted.
            if (fileData.Length!=0 && fileData.Length%2==0) {
            
	            if ( fileData.Length/2 == content.Count ) {
	            		retorno = true; 
	            } else {
	            		// The downgraded flag and mode are read only when the value count differs
	            		// from the file's element count.
	            		ParametersManagerBrick envPm = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(EXTRADATAPM);
						if ( DowngradedCom (envPm) )
						{
							string DowngradedMode=this.DowngradedMode(envPm);
							switch (DowngradedMode){
							
								case _DRIVE_SUP_MODE:
									if (fileData.Length/2 < content.Count)
									{
										// Composition des fichiers sup. Drive autorisée.
										// Aucune erreur signalée
									} else {
										retorno = true; 
									}
									break;
									
								case _DRIVE_LESS_MODE:
									if (fileData.Length/2 > content.Count)
									{
										// Composition des fichiers Drive inférieur autorisée.
										// Aucune erreur signalée
									} else {
										retorno = true; 
									}
									break;
	
								default:
									break;
							}
						}
	          	}
            }
            else if (fileData.Length%2!=0) {
            		retorno = true;
            	// Drive 2.1.0 is correcting fault files by adding one data. We leave it as is, but file has not enough data or too much,
            	// still erroneous
            }

            return retorno;
        }

        public override void WriteInFile(IFileContent fileToEncode, byte[] fileData) {
            IList<FileContentElement> content = fileToEncode.GetContent();
            IAttribute elementValue;

            int i=0;
            foreach(FileContentElement element in content) {
                // Stops once fewer than two bytes remain, so shorter data updates only the leading
                // elements and a trailing odd byte is not read here.
                if (i + 2 > fileData.Length) {
                    break;
                }
                elementValue = element.GetAttribute();
                // Rebuilds a value from two bytes, low byte first: bytes 0x34, 0x12 give 0x1234.
                ushort convertedValue = (ushort)((fileData[i+1] <<8) | fileData[i]);
                try {
                    elementValue.ChangeFrom(this, convertedValue);
                } catch (Exception) {
                    // not the right value given, do nothing
                }
                i=i+2;
            }
            

            // Drive 2.1.0 is correcting fault files by adding one data. We leave it as is if file is still erroneous
            if (fileData.Length % 2 != 0) {
                i = 0;
                foreach (FileContentElement element in content) {
                    ushort convertedValue = 0;
                    elementValue = element.GetAttribute();
                    if (fileData.Length - i >= 2) {
                        convertedValue = (ushort)((fileData[i + 1] <<8) | fileData[i]);
                        i = i + 2;
                    }
                    else if (fileData.Length - i == 1) {
                        // A single trailing byte becomes the whole value, e.g. 0x07 gives 7.
                        convertedValue = fileData[i];
                        i = i + 1;
                    }
                    else {
                        // Elements past the end of the data are left unchanged.
                        break;
                    }
                    try {
						elementValue.ChangeFrom(this, convertedValue);
                    }
                    catch (Exception) {
                       // not the right value given, do nothing
                    }
                }
            }
        }
    }
}
