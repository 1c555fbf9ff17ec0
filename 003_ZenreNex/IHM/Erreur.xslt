<?xml version="1.0" encoding="utf-8"?>
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" />
  <xsl:template match="/">
    <html>
      <head><title>Rapport</title></head>
      <body>
        <xsl:if test="//ERREUR">
          <h2>Erreurs</h2>
          <table border="1">
            <tr><th>Code erreur</th><th>Libellé erreur</th><th>Enregistrement en erreur</th><th>Bloquant</th><th>Numéro de ligne</th></tr>
            <xsl:for-each select="//ERREUR">
              <tr>
                <td><xsl:value-of select="CodeControle" /></td>
                <td><xsl:value-of select="NomControle" /></td>
                <td><xsl:value-of select="Erreur" /></td>
                <td><xsl:if test="Bloquant = 'true'">Oui</xsl:if><xsl:if test="Bloquant != 'true'">Non</xsl:if></td>
                <td><xsl:if test="NumeroLigne &gt;= 0"><xsl:value-of select="NumeroLigne" /></xsl:if></td>
              </tr>
            </xsl:for-each>
          </table>
        </xsl:if>
        <xsl:for-each select="//RAPPORTS">
          <xsl:variable name="num" select="NumRapport" />
          <h2><xsl:value-of select="NumRapport" /> - <xsl:value-of select="Description" /></h2>
          <table border="1">
            <tr><th><xsl:value-of select="Col1Nom" /></th><th><xsl:value-of select="Col2Nom" /></th></tr>
            <xsl:for-each select="//DATA_RAPPORT[CodeRapport = $num]">
              <tr><td><xsl:value-of select="Col1Valeur" /></td><td><xsl:value-of select="Col2Valeur" /></td></tr>
            </xsl:for-each>
          </table>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
