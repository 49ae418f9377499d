/*
 * Validates a WCF client certificate by comparing its thumbprint with that of a certificate file
 * at a configured, mapped path; a missing file or a mismatch rejects the caller by throwing.
 */
using System;
using System.IdentityModel.Selectors;
using System.IdentityModel.Tokens;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace BeldeRia.Core.WcfService {
    public class ServiceX509CertificateValidator : X509CertificateValidator {
        public override void Validate(X509Certificate2 certificate) {
            string cerPath = Utils.Fetch.MapPath(Utils.WebConfig.ClientCertificate);
            if (!File.Exists(cerPath)) {
                throw new FileNotFoundException(Path.GetFileName(cerPath));
            }
            //read in the certificate for authentication, and check the certificate thumbprint
            X509Certificate2 authCert = new X509Certificate2(cerPath);
            // Thumbprints are hex strings, so case is ignored; the file is re-read on every call.
            if (!certificate.Thumbprint.Equals(authCert.Thumbprint, StringComparison.CurrentCultureIgnoreCase)) {
                throw new SecurityTokenException("Unknown Certificate");
            }
        }
    }
}
