<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes" />
  <xsl:template match="/dsControle">
    <html>
      <head>
        <title>Synthèse des erreurs</title>
      </head>
      <body style="font-family: Arial; font-size: 10pt">
        <h2>Synthèse des erreurs des fichiers importés</h2>
        <xsl:for-each select="RAPPORTS">
          <xsl:variable name="num" select="NumRapport" />
          <h3><xsl:value-of select="Description" /></h3>
          <xsl:choose>
            <xsl:when test="../DATA_RAPPORT[CodeRapport = $num]">
              <table border="1" cellspacing="0" cellpadding="3">
                <tr>
                  <th><xsl:value-of select="Col1Nom" /></th>
                  <th><xsl:value-of select="Col2Nom" /></th>
                  <th><xsl:value-of select="Col3Nom" /></th>
                  <th><xsl:value-of select="Col4Nom" /></th>
                </tr>
                <xsl:for-each select="../DATA_RAPPORT[CodeRapport = $num]">
                  <tr>
                    <td><xsl:value-of select="Col1Valeur" /></td>
                    <td><xsl:value-of select="Col2Valeur" /></td>
                    <td><xsl:value-of select="Col3Valeur" /></td>
                    <td><xsl:value-of select="Col4Valeur" /></td>
                  </tr>
                </xsl:for-each>
              </table>
            </xsl:when>
            <xsl:otherwise>
              <p>Aucune erreur.</p>
            </xsl:otherwise>
          </xsl:choose>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
