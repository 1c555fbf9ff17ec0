<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes" />
  <xsl:template match="/">
    <html>
      <body>
        <h2>Synthèse des erreurs du non respect des règles PMSI</h2>
        <table border="1" cellpadding="3">
          <tr><th>Type</th><th>Libellé de l'erreur</th><th>Nombre</th></tr>
          <xsl:for-each select="*/ERREUR_LEG">
            <tr>
              <td><xsl:value-of select="Finess" /><xsl:if test="Finess != ''"> - </xsl:if><xsl:value-of select="TypeErreur" /></td>
              <td><xsl:value-of select="LibErreur" /></td>
              <td align="right"><xsl:value-of select="NbErreur" /></td>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
